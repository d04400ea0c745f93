namespace WaveEngine.Common.Math
{
    /// <summary>
    /// How one volume holds another.
    /// </summary>
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects,
    }
}
