using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Abstract Joint2D class.
    /// </summary>
    public abstract class Joint2D : Component
    {
        /// <summary>
        /// Represents a delegate of an OnBroke event
        /// </summary>
        /// <param name="sender">The joint that invoked this event.</param>
        /// <param name="jointError">How far apart the entities with this joint attached should be from their original position.</param>
        public delegate void OnBrokeEventHandler(object sender, float jointError);

        /// <summary>
        /// Shared counter used only to build unique default names such as "Joint2D0" and
        /// "Joint2D1"; it is static and not thread-safe.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The rigid body a
        /// </summary>
        [RequiredComponent]
        public RigidBody2D RigidBodyA;

        /// <summary>
        /// The rigid body b
        /// </summary>
        public RigidBody2D RigidBodyB;

        /// <summary>
        /// The break point.
        /// </summary>
        protected float breakpoint = float.MaxValue;

        /// <summary>
        /// The physic joint2 d.
        /// </summary>
        protected Physics.PhysicsJoint2D physicsJoint2D;

        /// <summary>
        /// Event triggered when the joint breaks.
        /// </summary>
        public event OnBrokeEventHandler OnBroke;

        /// <summary>
        /// Gets or sets the distance threshold beyond which the joint will break.
        /// </summary>
        /// <value>
        /// The distance threshold beyond which the joint will break.
        /// </value>
        public float BreakPoint
        {
            get
            {
                // The getter reports float.MaxValue before the physics joint exists, even when a
                // different value has been stored.
                if (this.physicsJoint2D != null)
                {
                    return this.physicsJoint2D.BreakPoint;
                }
                else
                {
                    return float.MaxValue;
                }
            }

            set
            {
                // The value is stored so that subclasses can pass it in when they create the
                // physics joint.
                this.breakpoint = value;
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.BreakPoint = this.breakpoint;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Joint2D" /> class.
        /// </summary>
        internal Joint2D()
            : base("Joint2D" + instances)
        {
            instances++;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            if (this.physicsJoint2D != null)
            {
                // Unsubscribing first keeps the handler from being attached twice if Initialize
                // runs more than once.
                this.physicsJoint2D.OnBroke -= this.PhysicJointBroke;
                this.physicsJoint2D.OnBroke += this.PhysicJointBroke;
            }
        }

        private void PhysicJointBroke(Physics.PhysicsJoint2D sender, float jointError)
        {
            if (this.OnBroke != null)
            {
                this.OnBroke(this, jointError);
            }
        }
    }
}
