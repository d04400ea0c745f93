// Part of the stand-in for the physics engine: converts the engine's math types to and from Jitter2's.
using Jitter2.LinearMath;
using WaveEngine.Common.Math;

namespace WaveEngine.Physics
{
    /// <summary>Conversions between the engine's vectors and quaternions and Jitter2's.</summary>
    internal static class JitterConvert
    {
        /// <summary>Converts a vector to Jitter2's.</summary>
        internal static JVector ToJitter(Vector3 value)
        {
            return new JVector(value.X, value.Y, value.Z);
        }

        /// <summary>Converts a quaternion to Jitter2's.</summary>
        internal static JQuaternion ToJitter(Quaternion value)
        {
            return new JQuaternion(value.X, value.Y, value.Z, value.W);
        }

        /// <summary>Converts a Jitter2 vector.</summary>
        internal static Vector3 ToVector3(JVector value)
        {
            return new Vector3(value.X, value.Y, value.Z);
        }

        /// <summary>Converts a Jitter2 quaternion.</summary>
        internal static Quaternion ToQuaternion(JQuaternion value)
        {
            return new Quaternion { X = value.X, Y = value.Y, Z = value.Z, W = value.W };
        }
    }
}
