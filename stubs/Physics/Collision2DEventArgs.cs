// Stands in for the physics engine's 2D collision data: two bodies that began to overlap.
using WaveEngine.Common.Math;

namespace WaveEngine.Physics
{
    /// <summary>Two 2D bodies that began to overlap.</summary>
    public class Collision2DEventArgs
    {
        /// <summary>Gets the contact normal, pointing from body A toward body B.</summary>
        public Vector2 Normal { get; internal set; }

        /// <summary>Gets the deepest point of body A inside body B, in display units.</summary>
        public Vector2? PointA { get; internal set; }

        /// <summary>Gets the deepest point of body B inside body A, in display units.</summary>
        public Vector2? PointB { get; internal set; }

        /// <summary>Gets the first body.</summary>
        public PhysicsBody2D Body2DA { get; internal set; }

        /// <summary>Gets the second body.</summary>
        public PhysicsBody2D Body2DB { get; internal set; }
    }
}
