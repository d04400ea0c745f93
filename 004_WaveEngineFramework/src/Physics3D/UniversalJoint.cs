namespace WaveEngine.Framework.Physics3D
{
    using System;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework;

    /// <summary>
    /// Constrains two bodies so that they share a common point, but can spin independently.
    /// </summary>
    public class UniversalJoint : Joint3D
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
        /// Initializes a new instance of the <see cref="UniversalJoint"/> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity.</param>
        /// <param name="anchor">The anchor.</param>
        /// <exception cref="System.ArgumentNullException">ConnectedEntity cannot be null.</exception>
        public UniversalJoint(Entity connectedEntity, Vector3 anchor)
        {
            // The null check is done at construction so a missing partner fails immediately.
            if (connectedEntity == null)
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;
            this.anchor = anchor;
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            this.PhysicsJoint3D = this.Owner.Scene.PhysicsManager.Simulation3D.CreateUniversalJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody, this.anchor);
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">if Rigidbody not found.</exception>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // The assignment and test are combined; on failure RigidBodyB stays null and the
            // exception names the connected entity.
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
            this.RigidBodyB = null;
            this.connectedEntity = null;
            if (this.PhysicsJoint3D != null)
            {
                this.Owner.Scene.PhysicsManager.Simulation3D.RemoveJoint(this.PhysicsJoint3D);
                this.PhysicsJoint3D = null;
            }
        }
    }
}
