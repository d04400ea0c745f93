/*
 * Degree helpers. The first returns the unsigned shortest separation between two headings. The
 * second returns the signed turn from one heading to another, in the range from -180 up to but not
 * including 180.
 */
namespace SaveThePrincessProject.Commons
{
    using System;

    public class MathUtils
    {
        /// <summary>
        /// A negative angle is shifted by 360 only once. For 350 and 10, clockwise is 340 and
        /// counterclockwise is 20, so it returns 20.
        /// </summary>
        public static float DistanceBetweenDegree(float angle1, float angle2)
        {
            if (angle1 < 0)
            {
                angle1 = 360 + angle1;
            }

            if (angle2 < 0)
            {
                angle2 = 360 + angle2;
            }

            var clockwise = Math.Abs(angle1 - angle2);
            var counterClockWise = 360 - clockwise;

            return clockwise <= counterClockWise ? clockwise : counterClockWise;
        }

        public static float SignedAngleTo(float currentAngle, float targetAngle)
        {
            // For current 350 and target 10: (10 - 350 + 180) % 360 is -160, adding 360 gives 200,
            // and subtracting 180 gives 20.
            var diff = (targetAngle - currentAngle + 180) % 360;
            if (diff < 0)
            {
                diff += 360.0f;
            }

            return diff - 180;
        }
    }
}
