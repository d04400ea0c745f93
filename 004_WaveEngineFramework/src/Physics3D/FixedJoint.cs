using System;
using WaveEngine.Common;
using WaveEngine.Common.Attributes;

namespace WaveEngine.Framework.Physics3D
{
    /// <summary>
    ///     A fixed joint between two <see cref="RigidBody3D" />.
    /// </summary>
    public class FixedJoint : Joint3D
    {
        /// <summary>
        /// Kept only until dependencies are resolved, to find the second rigid body.
        /// </summary>
        private Entity connectedEntity;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FixedJoint" /> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity</param>
        public FixedJoint(Entity connectedEntity)
        {
            if (connectedEntity == null)
            {
                // This overload takes the text as the parameter name, not as the message.
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;
        }

        /// <summary>
        ///     Method called when is initialized.
        /// </summary>
        protected override void Initialize()
        {
            // Both bodies must already have physics bodies. Dependencies are resolved before
            // Initialize, so RigidBodyB is set by then.
            this.PhysicsJoint3D = this.Owner.Scene.PhysicsManager.Simulation3D.CreateFixedJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody);
        }

        /// <summary>
        ///     Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // The connected entity must carry a RigidBody3D, otherwise the joint cannot be built.
            // It is added as a dependency so its lifetime is tied to this joint.
            this.RigidBodyB = this.connectedEntity.FindComponent<RigidBody3D>();
            if (this.RigidBodyB == null)
            {
                throw new InvalidOperationException("ConnectedEntity doesn't have a Rigidbody component.");
            }

            this.Dependencies.Add(this.RigidBodyB);
        }

        /// <summary>
        ///     Deletes the dependencies.
        /// </summary>
        protected internal override void DeleteDependencies()
        {
            base.DeleteDependencies();

            this.connectedEntity = null;
            this.RigidBodyB = null;
            this.connectedEntity = null;
            // The joint is removed from the simulation only if it was created. Clearing the
            // reference makes a second delete do nothing.
            if (this.PhysicsJoint3D != null)
            {
                this.Owner.Scene.PhysicsManager.Simulation3D.RemoveJoint(this.PhysicsJoint3D);
                this.PhysicsJoint3D = null;
            }
        }
    }
}
