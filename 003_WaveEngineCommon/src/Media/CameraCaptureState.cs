namespace WaveEngine.Common.Media
{
    /// <summary>
    /// State of the camera capture.
    /// </summary>
    public enum CameraCaptureState
    {
        Stopped,
        Capturing,
        Recording
    }
}
