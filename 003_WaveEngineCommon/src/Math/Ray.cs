namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Half-line from Position along Direction.
    /// </summary>
    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;
    }
}
