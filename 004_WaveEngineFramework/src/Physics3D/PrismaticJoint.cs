namespace WaveEngine.Framework.Physics3D
{
    using System;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework;

    /// <summary>
    /// Constrains two bodies so that they can only move along a single axis, but they can spin about the line.
    /// </summary>
    public class PrismaticJoint : Joint3D
    {
        /// <summary>
        /// The connected entity
        /// </summary>
        private Entity connectedEntity;

        /// <summary>
        /// The line anchor.
        /// </summary>
        private Vector3 lineAnchor;

        /// <summary>
        /// The line direction.
        /// </summary>
        private Vector3 lineDirection;

        /// <summary>
        /// The point anchor.
        /// </summary>
        private Vector3 pointAnchor;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrismaticJoint"/> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity.</param>
        /// <param name="lineAnchor">The line anchor.</param>
        /// <param name="lineDirection">The line direction.</param>
        /// <param name="pointAnchor">The point anchor.</param>
        /// <exception cref="System.ArgumentNullException">ConnectedEntity cannot be null.</exception>
        public PrismaticJoint(Entity connectedEntity, Vector3 lineAnchor, Vector3 lineDirection, Vector3 pointAnchor)
        {
            // The null check runs here in the constructor, so a missing partner fails at
            // construction time rather than later during dependency resolution.
            if (connectedEntity == null) 
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;
            this.lineAnchor = lineAnchor;
            this.lineDirection = lineDirection;
            this.pointAnchor = pointAnchor;
        }
                
        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            // RigidBodyB is only set in ResolveDependencies, so this relies on dependency
            // resolution having run before Initialize.
            this.PhysicsJoint3D = this.Owner.Scene.PhysicsManager.Simulation3D.CreatePrismaticJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody, this.lineAnchor, this.lineDirection, this.pointAnchor);
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">if Rigidbody not found.</exception>            
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // The assignment inside the condition stores the found body and tests it in one step;
            // RigidBodyB is left null when the lookup fails.
            if ((this.RigidBodyB = this.connectedEntity.FindComponent<RigidBody3D>()) == null)
            {
                throw new InvalidOperationException("ConnectedEntity doesn't have a Rigidbody component.");
            }

            // Registering the connected body as a dependency ties this joint's lifetime to a
            // component on another entity.
            this.Dependencies.Add(this.RigidBodyB);
        }

        /// <summary>
        /// Deletes the dependencies.
        /// </summary>
        protected internal override void DeleteDependencies()
        {
            base.DeleteDependencies();

            // RigidBodyB is cleared before the simulation joint is removed, so the removal below
            // must not need the second body.
            this.connectedEntity = null;
            this.RigidBodyB = null;
            this.connectedEntity = null;

            // The joint is removed from the simulation only once and then nulled, so a second call
            // skips the removal.
            if (this.PhysicsJoint3D != null)
            {
                this.Owner.Scene.PhysicsManager.Simulation3D.RemoveJoint(this.PhysicsJoint3D);
                this.PhysicsJoint3D = null;
            }
        }
    }
}
