/*
 * Connects the owner's rigid body to the rigid body of another entity with a ball-and-socket joint
 * in the 3D simulation, passing the optional anchor through unchanged. ResolveDependencies must
 * run before Initialize, since it fills RigidBodyB, which the joint creation reads.
 * DeleteDependencies drops the references and removes the joint from the simulation.
 */
using System;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Physics3D
{
    public class BallSocketJoint : Joint3D
    {
        private Entity connectedEntity;
        private Vector3? anchor;

        public BallSocketJoint(Entity connectedEntity, Vector3? anchor)
        {
            if (connectedEntity == null)
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;
            this.anchor = anchor;
        }

        protected override void Initialize()
        {
            this.PhysicsJoint3D = this.Owner.Scene.PhysicsManager.Simulation3D.CreateBallSocketJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody, this.anchor);
        }

        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();
            
            // RigidBodyB is assigned before the null test, so it already holds null when this
            // throws.
            if ((this.RigidBodyB = this.connectedEntity.FindComponent<RigidBody3D>()) == null)
            {
                throw new InvalidOperationException("ConnectedEntity doesn't have a Rigidbody component.");
            }

            this.Dependencies.Add(this.RigidBodyB);
        }

        protected internal override void DeleteDependencies()
        {
            base.DeleteDependencies();
            this.connectedEntity = null;
            this.RigidBodyB = null;
            this.connectedEntity = null;
            // Removal happens only if a joint was created, and clearing it keeps a later call from
            // removing it again.
            if (this.PhysicsJoint3D != null)
            {
                this.Owner.Scene.PhysicsManager.Simulation3D.RemoveJoint(this.PhysicsJoint3D);
                this.PhysicsJoint3D = null;
            }
        }
    }
}
