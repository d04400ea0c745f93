namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Plane of the points p with Normal · p + D = 0; the side the normal points to is the front.
    /// </summary>
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        /// <summary>
        /// Signed distance of a point from the plane, for a unit normal.
        /// </summary>
        internal float DotCoordinate(Vector3 point)
        {
            return Vector3.Dot(this.Normal, point) + this.D;
        }
    }
}
