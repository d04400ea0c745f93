namespace WaveEngine.Common.Math
{
    /// <summary>
    /// The form of BoundingFrustum.Contains that takes its result by ref (an instance method
    /// cannot differ from the out form only in ref/out).
    /// </summary>
    public static class BoundingFrustumExtensions
    {
        /// <summary>
        /// Whether the sphere is outside, partly inside or wholly inside the frustum.
        /// </summary>
        public static void Contains(this BoundingFrustum frustum, ref BoundingSphere sphere, ref ContainmentType result)
        {
            frustum.Contains(ref sphere, out result);
        }
    }
}
