namespace WaveEngine.Common.Math
{
    /// <summary>
    /// Float constants and helpers.
    /// </summary>
    public static class MathHelper
    {
        public const float Pi = (float)global::System.Math.PI;
        public const float PiOver2 = Pi / 2f;
        public const float PiOver4 = Pi / 4f;

        /// <summary>
        /// Degrees to radians.
        /// </summary>
        public static float ToRadians(float degrees)
        {
            return degrees * (Pi / 180f);
        }

        /// <summary>
        /// Value limited to min..max.
        /// </summary>
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>
        /// Linear interpolation: value1 at amount 0, value2 at amount 1.
        /// </summary>
        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + ((value2 - value1) * amount);
        }

        /// <summary>
        /// The larger value.
        /// </summary>
        public static float Max(float value1, float value2)
        {
            return value1 > value2 ? value1 : value2;
        }

        /// <summary>
        /// The largest component of the vector.
        /// </summary>
        public static float Max(ref Vector3 value)
        {
            return Max(value.X, Max(value.Y, value.Z));
        }
    }
}
