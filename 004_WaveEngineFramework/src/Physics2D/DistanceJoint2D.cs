using System;
using WaveEngine.Common.Math;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Distance joint 2D.
    /// </summary>
    public class DistanceJoint2D : Joint2D
    {
        /// <summary>
        /// The connected entity reference.
        /// </summary>
        private Entity connectedEntity;

        /// <summary>
        /// The local anchor A.
        /// </summary>
        private Vector2 localAnchorA;

        /// <summary>
        /// The local anchor B.
        /// </summary>
        private Vector2 localAnchorB;

        /// <summary>
        /// The length.
        /// </summary>
        private float length;

        /// <summary>
        /// In order to set the value even if it is initialized.
        /// </summary>
        private bool lengthSet;

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public float Length
        {
            get
            {
                // The field stays in simulation units; the property exposes display units.
                return Physic2DConvertUnits.ToDisplayUnits(this.length);
            }

            set
            {
                this.length = Physic2DConvertUnits.ToSimUnits(value);
                this.lengthSet = true;

                // Before Initialize there is no joint, so the value is only stored and applied
                // later.
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.Length = this.length;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DistanceJoint2D" /> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity.</param>
        /// <param name="localAnchorA">The local anchor of the first rigidbody.</param>
        /// <param name="localAnchorB">The local anchor of the second rigidbody.</param>
        public DistanceJoint2D(Entity connectedEntity, Vector2 localAnchorA, Vector2 localAnchorB)
        {
            if (connectedEntity == null)
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;

            this.localAnchorA = localAnchorA;
            this.localAnchorB = localAnchorB;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            this.physicsJoint2D = this.Owner.Scene.PhysicsManager.Simulation2D.CreateDistanceJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody, this.localAnchorA, this.localAnchorB, this.breakpoint);
            // Only an explicitly set length overrides the length the simulation chose at creation,
            // which is why the flag is kept apart from the value.
            if (this.lengthSet)
            {
                this.physicsJoint2D.Length = this.length;
            }

            base.Initialize();
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // RigidBodyB comes from the connected entity; Initialize reads its body, so the lookup
            // must succeed first.
            if ((this.RigidBodyB = this.connectedEntity.FindComponent<RigidBody2D>()) == null)
            {
                throw new InvalidOperationException("ConnectedEntity doesn't have a Rigidbody component.");
            }

            // Registering B as a dependency ties this joint to that component.
            this.Dependencies.Add(this.RigidBodyB);
        }

        /// <summary>
        /// Delete dependencies and reference to the physical object.
        /// </summary>
        protected internal override void DeleteDependencies()
        {
            base.DeleteDependencies();
            this.connectedEntity = null;
            this.RigidBodyB = null;

            this.connectedEntity = null;

            if (this.physicsJoint2D != null)
            {
                // The joint is removed from the simulation before the reference is dropped, so it
                // stops acting on both bodies.
                this.Owner.Scene.PhysicsManager.Simulation2D.RemoveJoint(this.physicsJoint2D);
                this.physicsJoint2D = null;
            }
        }
    }
}
