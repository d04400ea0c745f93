namespace WaveEngine.Common.Media
{
    /// <summary>
    /// Which camera captures.
    /// </summary>
    public enum CameraCaptureType
    {
        Back,
        Front
    }
}
