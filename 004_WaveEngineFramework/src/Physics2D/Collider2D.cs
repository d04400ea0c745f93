using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Collider2D abstract class.
    /// </summary>
    public abstract class Collider2D : Behavior
    {
        /// <summary>
        /// Kept as a field so that internal physics code can read it directly; Center is the public
        /// wrapper around it.
        /// </summary>
        internal Vector2 ShapeCenter;

        /// <summary>
        /// Returns <c>true</c> if the point is contained in the shape
        /// </summary>
        /// <param name="point">The point</param>
        /// <returns><c>true</c> if the <paramref name="point"/> is contained in the shape, <c>false</c> otherwise</returns>
        public abstract bool Contain(Vector2 point);

        /// <summary>
        /// Gets or sets the transform.
        /// </summary>
        /// <value>
        /// The transform.
        /// </value>
        [RequiredComponent]
        public Transform2D Transform2D { get; set; }

        /// <summary>
        /// Gets or sets the shape center.
        /// </summary>
        /// <value>
        /// The shape center.
        /// </value>
        public Vector2 Center
        {
            get { return this.ShapeCenter; }
            set { this.ShapeCenter = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Collider2D" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public Collider2D(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Creates the physic object.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <returns>The PhysicObject created</returns>
        protected internal virtual PhysicsBody2D CreatePhysicObject(Simulation2D simulation)
        {
            // The base class returns null, so a subclass that does not override this produces no
            // physics body.
            return null;
        }

        /// <summary>
        /// Draws the debug lines
        /// </summary>
        public abstract void DrawDebugLines(LineBatch2D lineBatch);
    }
}
