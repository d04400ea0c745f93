namespace WaveEngine.Framework.Physics3D
{
    using System;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework;

    /// <summary>
    /// Constrains two bodies so that they rotate around the same axis both relative to each other and about the axis.
    /// </summary>
    public class SwivelHingeJoint : Joint3D
    {
        /// <summary>
        /// The connected entity.
        /// </summary>
        private Entity connectedEntity;

        /// <summary>
        /// The anchor.
        /// </summary>
        private Vector3 anchor;

        /// <summary>
        /// The hinge axis.
        /// </summary>
        private Vector3 hingeAxis;

        /// <summary>
        /// Initializes a new instance of the <see cref="SwivelHingeJoint"/> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity.</param>
        /// <param name="anchor">The anchor.</param>
        /// <param name="hingeAxis">The hinge axis.</param>
        /// <exception cref="System.ArgumentNullException">ConnectedEntity cannot be null.</exception>
        public SwivelHingeJoint(Entity connectedEntity, Vector3 anchor, Vector3 hingeAxis)
        {
            // The null check is done here so the joint cannot be built without a partner.
            if (connectedEntity == null)
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;
            this.anchor = anchor;
            this.hingeAxis = hingeAxis;
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            // This relies on ResolveDependencies having set RigidBodyB and on both bodies already
            // having created their PhysicsBody.
            this.PhysicsJoint3D = this.Owner.Scene.PhysicsManager.Simulation3D.CreateSwivelHingeJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody, this.anchor, this.hingeAxis);
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">if Rigidbody not found.</exception>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // The assignment and null test happen together; RigidBodyB is left null on failure.
            if ((this.RigidBodyB = this.connectedEntity.FindComponent<RigidBody3D>()) == null)
            {
                throw new InvalidOperationException("ConnectedEntity doesn't have a Rigidbody component.");
            }

            this.Dependencies.Add(this.RigidBodyB);
        }

        /// <summary>
        /// Deletes the dependencies.
        /// </summary>
        protected internal override void DeleteDependencies()
        {
            base.DeleteDependencies();

            this.connectedEntity = null;
            // RigidBodyB is cleared before the simulation joint is removed below.
            this.RigidBodyB = null;
            this.connectedEntity = null;

            // Removal happens once; nulling the field makes a repeated call a no-op.
            if (this.PhysicsJoint3D != null)
            {
                this.Owner.Scene.PhysicsManager.Simulation3D.RemoveJoint(this.PhysicsJoint3D);
                this.PhysicsJoint3D = null;
            }
        }
    }
}
