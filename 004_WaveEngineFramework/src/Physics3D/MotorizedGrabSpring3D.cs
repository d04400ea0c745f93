using WaveEngine.Common.Attributes;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Physics3D
{
    /// <summary>
    /// Describes a constrain between <see cref="RigidBody3D"/> and a world <see cref="Vector3"/> position.
    /// </summary>
    public class MotorizedGrabSpring3D : Joint3D
    {
        /// <summary>
        /// World-space point the body is pulled toward; stored so it can be set before the joint
        /// exists.
        /// </summary>
        private Vector3 anchor;

        /// <summary>
        /// Sets the anchor (world point) defined in world-space axes.
        /// </summary>
        public Vector3 WorldAnchor
        {
            set
            {
                this.anchor = value;

                // Before Initialize there is no physics joint; the new anchor is used when it is
                // created.
                if (this.PhysicsJoint3D != null)
                {
                    this.PhysicsJoint3D.GrabLocation = this.anchor;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MotorizedGrabSpring3D"/> class.
        /// </summary>
        /// <param name="anchor">The target anchor.</param>
        public MotorizedGrabSpring3D(Vector3 anchor)
        {
            this.anchor = anchor;
        }

        /// <summary>
        /// Method called when is initialized.
        /// </summary>
        protected override void Initialize()
        {
            // Only body A is involved; the spring ties it to a fixed world point, so no second
            // body is resolved.
            this.PhysicsJoint3D = this.Owner.Scene.PhysicsManager.Simulation3D.CreateMotorizedGrabSpring(this.RigidBodyA.PhysicsBody, this.anchor);
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();
        }

        /// <summary>
        /// Deletes the dependencies.
        /// </summary>
        protected internal override void DeleteDependencies()
        {
            base.DeleteDependencies();

            // The simulation joint is removed only if it was created, and the reference is cleared
            // afterwards.
            if (this.PhysicsJoint3D != null)
            {
                this.Owner.Scene.PhysicsManager.Simulation3D.RemoveJoint(this.PhysicsJoint3D);
                this.PhysicsJoint3D = null;
            }
        }
    }
}
