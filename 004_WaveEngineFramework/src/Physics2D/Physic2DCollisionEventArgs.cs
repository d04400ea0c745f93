using System;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Collision event args.
    /// </summary>
    public class Physic2DCollisionEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the normal.
        /// </summary>
        /// <value>
        /// The normal.
        /// </value>
        public Vector2 Normal { get; set; }

        /// <summary>
        /// Gets or sets the point A.
        /// </summary>
        /// <value>
        /// The point A.
        /// </value>
        public Vector2? PointA { get; set; }

        /// <summary>
        /// Gets or sets the point B.
        /// </summary>
        /// <value>
        /// The point B.
        /// </value>
        public Vector2? PointB { get; set; }

        /// <summary>
        /// Gets or sets the body2D A.
        /// </summary>
        /// <value>
        /// The body2D A.
        /// </value>
        public RigidBody2D Body2DA { get; set; }

        /// <summary>
        /// Gets or sets the body2D B.
        /// </summary>
        /// <value>
        /// The body2D B.
        /// </value>
        public RigidBody2D Body2DB { get; set; }
    }
}
