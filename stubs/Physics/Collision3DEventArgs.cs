// Stands in for the physics engine's 3D collision data: one new contact between two bodies.
using WaveEngine.Common.Math;

namespace WaveEngine.Physics
{
    /// <summary>A new contact between two 3D bodies.</summary>
    public class Collision3DEventArgs
    {
        /// <summary>Gets the contact normal, pointing from body A toward body B.</summary>
        public Vector3 Normal { get; internal set; }

        /// <summary>Gets the contact point on body A, in world space.</summary>
        public Vector3 Position { get; internal set; }

        /// <summary>Gets the first body.</summary>
        public PhysicsBody3D Body3DA { get; internal set; }

        /// <summary>Gets the second body.</summary>
        public PhysicsBody3D Body3DB { get; internal set; }
    }
}
