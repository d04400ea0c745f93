using WaveEngine.Common.Math;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Fixed mouse joint 2D.
    /// </summary>
    public class FixedMouseJoint2D : Joint2D
    {
        /// <summary>
        /// The world anchor.
        /// </summary>
        private Vector2 worldAnchor;

        /// <summary>
        /// Sets the world anchor.
        /// </summary>
        /// <value>
        /// The world anchor.
        /// </value>
        public Vector2 WorldAnchor
        {
            // There is no getter. Before Initialize the anchor is stored and passed on creation;
            // afterwards it moves the live joint target directly.
            set
            {
                this.worldAnchor = value;
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.WorldAnchorB = this.worldAnchor;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedMouseJoint2D" /> class.
        /// </summary>
        /// <param name="worldAnchor">The world anchor.</param>
        public FixedMouseJoint2D(Vector2 worldAnchor)
        {
            this.worldAnchor = worldAnchor;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Only body A is linked; the other end is the fixed world anchor.
            this.physicsJoint2D = this.Owner.Scene.PhysicsManager.Simulation2D.CreateFixedMouseJoint(this.RigidBodyA.PhysicsBody, this.worldAnchor, this.breakpoint);
            base.Initialize();
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();
        }

        /// <summary>
        /// Delete dependencies and reference to the physical object.
        /// </summary>
        protected internal override void DeleteDependencies()
        {
            base.DeleteDependencies();
            if (this.physicsJoint2D != null)
            {
                // Removes the joint so the body is no longer pulled toward the anchor.
                this.Owner.Scene.PhysicsManager.Simulation2D.RemoveJoint(this.physicsJoint2D);
                this.physicsJoint2D = null;
            }
        }
    }
}
