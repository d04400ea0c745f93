using System;
using WaveEngine.Common;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Physics3D
{
    /// <summary>
    ///     A plane slider joint between two <see cref="RigidBody3D" />.
    /// </summary>
    public class PlaneSliderJoint : Joint3D
    {
        private Entity connectedEntity;
        private Vector3 planeAnchor;
        private Vector3 planeNormal;
        private Vector3 xAxis;
        private Vector3 yAxis;
        private Vector3 pointAnchor;

        /// <summary>
        ///     Initializes a new instance of the <see cref="PlaneSliderJoint" /> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity</param>
        /// <param name="planeAnchor">The plane anchor</param>
        /// <param name="planeNormal">The plane normal</param>
        /// <param name="xAxis">The xAxis</param>
        /// <param name="yAxis">The yAxis</param>
        /// <param name="pointAnchor">The point anchor</param>
        public PlaneSliderJoint(Entity connectedEntity, Vector3 planeAnchor, Vector3 planeNormal, Vector3 xAxis, Vector3 yAxis, Vector3 pointAnchor)
        {
            if (connectedEntity == null)
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;

            this.planeAnchor = planeAnchor;
            this.planeNormal = planeNormal;
            this.xAxis = xAxis;
            this.yAxis = yAxis;
            this.pointAnchor = pointAnchor;
        }

        /// <summary>
        ///     Method called when is initialized.
        /// </summary>
        protected override void Initialize()
        {
            // All plane and axis vectors are passed unchanged to the simulation; both bodies must
            // have physics bodies by now.
            this.PhysicsJoint3D = this.Owner.Scene.PhysicsManager.Simulation3D.CreatePlaneSliderJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody, this.planeAnchor, this.planeNormal, this.xAxis, this.yAxis, this.pointAnchor);
        }

        /// <summary>
        ///     Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // The connected entity must carry a RigidBody3D; it becomes body B and a dependency of
            // this joint.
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
            // The simulation joint is removed only if it was created; clearing the reference makes
            // repeat calls harmless.
            if (this.PhysicsJoint3D != null)
            {
                this.Owner.Scene.PhysicsManager.Simulation3D.RemoveJoint(this.PhysicsJoint3D);
                this.PhysicsJoint3D = null;
            }
        }
    }
}
