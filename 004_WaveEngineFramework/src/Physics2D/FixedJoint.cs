using System;
using WaveEngine.Common.Math;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Fixed Joint.
    /// </summary>
    public class FixedJoint : Joint2D
    {
        /// <summary>
        /// The connected entity reference.
        /// </summary>
        private Entity connectedEntity;

        /// <summary>
        /// Initializes a new instance of the <see cref="FixedJoint" /> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity.</param>
        public FixedJoint(Entity connectedEntity)
        {
            if (connectedEntity == null)
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Needs RigidBodyB, which ResolveDependencies sets before Initialize runs.
            this.physicsJoint2D = this.Owner.Scene.PhysicsManager.Simulation2D.CreateFixedJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody);
            this.physicsJoint2D.BreakPoint = this.breakpoint;
            base.Initialize();
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // Throws when the connected entity has no RigidBody2D, since the joint cannot be built
            // without a second body.
            if ((this.RigidBodyB = this.connectedEntity.FindComponent<RigidBody2D>()) == null)
            {
                throw new InvalidOperationException("ConnectedEntity doesn't have a Rigidbody component.");
            }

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
                // Removes the joint from the simulation before dropping it.
                this.Owner.Scene.PhysicsManager.Simulation2D.RemoveJoint(this.physicsJoint2D);
                this.physicsJoint2D = null;
            }
        }
    }
}
