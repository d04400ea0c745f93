namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Kind of texture: flat, cube, external (video) or camera.
    /// </summary>
    public enum TextureType
    {
        Flat,
        Cube,
        External,
        Camera
    }
}
