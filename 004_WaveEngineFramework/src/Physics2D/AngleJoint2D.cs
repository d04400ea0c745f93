using System;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Angle joint that restricts the angle to preserve between both RigidBody2Ds
    /// </summary>
    public class AngleJoint2D : Joint2D
    {
        private Entity connectedEntity;

        /// <summary>
        /// Initializes a new instance of the <see cref="AngleJoint2D" /> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity to this joint.</param>
        public AngleJoint2D(Entity connectedEntity)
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
            // Creating the joint in the physics engine
            this.physicsJoint2D = this.Owner.Scene.PhysicsManager.Simulation2D.CreateAngleJoint(
                this.RigidBodyA.PhysicsBody,
                this.RigidBodyB.PhysicsBody,
                this.breakpoint);

            // The base call comes after creation so it can subscribe to the new joint's OnBroke.
            base.Initialize();
        }

        /// <summary>
        /// Add the RigidBody2D of the other entity.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // The connected entity must already carry a RigidBody2D when dependencies are
            // resolved.
            if ((this.RigidBodyB = this.connectedEntity.FindComponent<RigidBody2D>()) == null)
            {
                throw new InvalidOperationException("ConnectedEntity doesn't have a Rigidbody component.");
            }
            this.Dependencies.Add(this.RigidBodyB);
        }

        /// <summary>
        /// Delete the joint from both Bodies.
        /// </summary>
        protected internal override void DeleteDependencies()
        {
            base.DeleteDependencies();
            this.connectedEntity = null;
            this.RigidBodyB = null;
            this.connectedEntity = null;

            // The joint is removed from the simulation so it does not keep linking the bodies
            // after this component goes away.
            if (this.physicsJoint2D != null)
            {
                this.Owner.Scene.PhysicsManager.Simulation2D.RemoveJoint(this.physicsJoint2D);
                this.physicsJoint2D = null;
            }
        }
    }
}
