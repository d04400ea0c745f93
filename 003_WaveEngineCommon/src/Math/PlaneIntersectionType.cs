namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Where a volume lies with respect to a plane.
    /// </summary>
    public enum PlaneIntersectionType
    {
        Front,
        Back,
        Intersecting,
    }
}
