using System;
using WaveEngine.Common;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Physics3D
{
    /// <summary>
    ///     An hinge joint between two <see cref="RigidBody3D" />.
    /// </summary>
    public class HingeJoint : Joint3D
    {
        private Entity connectedEntity;
        private Vector3 anchor;
        private Vector3 freeAxis;

        /// <summary>
        /// Motor values are stored locally so they can be set before the physics joint exists;
        /// Initialize copies them over.
        /// </summary>
        private bool isMotorEnabled;
        private float motorVelocity;
        /// <summary>
        /// Defaults to float.MaxValue, so the motor is effectively unlimited unless a limit is set.
        /// </summary>
        private float motorMaxForce = float.MaxValue;
        private float motorDamping;

        /// <summary>
        ///     It allows to configure the state of the joint motor
        /// </summary>
        public bool IsMotorEnabled
        {
            get
            {
                return this.isMotorEnabled;
            }

            set
            {
                this.isMotorEnabled = value;

                // Before Initialize there is no physics joint; the value waits in the field until
                // it is created.
                if (this.PhysicsJoint3D != null)
                {
                    ((Physics.HingeJoint)this.PhysicsJoint3D).IsMotorEnabled = value;
                }
            }
        }

        /// <summary>
        ///     It allows to configure the goal velocity of the motor on the hinge axis.
        /// </summary>
        public float MotorVelocity
        {
            get
            {
                return this.motorVelocity;
            }

            set
            {
                this.motorVelocity = value;

                if (this.PhysicsJoint3D != null)
                {
                    ((Physics.HingeJoint)this.PhysicsJoint3D).MotorVelocity = value;
                }
            }
        }

        /// <summary>
        ///     It allows to configure the maximum allowable force from the motor on the joint. This helps to provide the physically
        ///     realistic effect of a limited amount of power for the motor. Similarly, setting this to a negative value will
        ///     provide essentially infinite power to the motor in the event that its velocity is not being met, which can
        ///     introduce instabilities when the joint encounters external contacts.
        /// </summary>
        public float MotorMaxForce
        {
            get
            {
                return this.motorMaxForce;
            }

            set
            {
                this.motorMaxForce = value;

                if (this.PhysicsJoint3D != null)
                {
                    ((Physics.HingeJoint)this.PhysicsJoint3D).MotorMaxForce = value;
                }
            }
        }

        /// <summary>
        ///     It allows to configure a limit on the amount of force which the motor can use to achieve its goal velocity. This can
        ///     be used to increase the stability of the joint when resting against external contacts.
        /// </summary>
        public float MotorDamping
        {
            get
            {
                return this.motorDamping;
            }

            set
            {
                this.motorDamping = value;

                if (this.PhysicsJoint3D != null)
                {
                    ((Physics.HingeJoint)this.PhysicsJoint3D).MotorDamping = value;
                }
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="HingeJoint" /> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity</param>
        /// <param name="anchor">The anchor.</param>
        /// <param name="freeAxis">The free axis.</param>
        public HingeJoint(Entity connectedEntity, Vector3 anchor, Vector3 freeAxis)
        {
            if (connectedEntity == null)
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;
            this.anchor = anchor;
            this.freeAxis = freeAxis;
        }

        /// <summary>
        ///     Method called when is initialized.
        /// </summary>
        protected override void Initialize()
        {
            this.PhysicsJoint3D = this.Owner.Scene.PhysicsManager.Simulation3D.CreateHingeJoint(
                                    this.RigidBodyA.PhysicsBody,
                                    this.RigidBodyB.PhysicsBody,
                                    this.anchor,
                                    this.freeAxis);

            // Pushes every motor value set before initialization into the new physics joint, so
            // their order of assignment relative to creation does not matter.
            var joint = ((Physics.HingeJoint)this.PhysicsJoint3D);
            joint.IsMotorEnabled = this.isMotorEnabled;
            joint.MotorDamping = this.motorDamping;
            joint.MotorMaxForce = this.motorMaxForce;
            joint.MotorVelocity = this.motorVelocity;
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
            // The simulation joint is removed only if it was created, then the reference is
            // cleared so later calls skip it.
            if (this.PhysicsJoint3D != null)
            {
                this.Owner.Scene.PhysicsManager.Simulation3D.RemoveJoint(this.PhysicsJoint3D);
                this.PhysicsJoint3D = null;
            }
        }
    }
}
