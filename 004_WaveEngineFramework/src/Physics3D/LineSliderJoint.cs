using System;
using WaveEngine.Common;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Physics3D
{
    /// <summary>
    ///     A Line slider joint between two <see cref="RigidBody3D" />.
    /// </summary>
    public class LineSliderJoint : Joint3D
    {
        private Entity connectedEntity;
        private Vector3 lineDirection;
        private Vector3 lineAnchor;
        private Vector3 pointAnchor;

        /// <summary>
        /// Motor settings are cached here so they survive until the physics joint is created in
        /// Initialize.
        /// </summary>
        private bool isMotorEnabled;
        /// <summary>
        /// float.MaxValue leaves the motor force effectively unlimited by default.
        /// </summary>
        private float motorMaxForce = float.MaxValue;
        private float motorDamping;
        private float motorGoalDistance;
        private float motorStiffness;

        /// <summary>
        /// It allows to configure the state of the joint motor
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

                // Without a physics joint the value is only stored; Initialize applies it later.
                if (this.PhysicsJoint3D != null)
                {
                    ((Physics.LineSliderJoint)this.PhysicsJoint3D).IsMotorEnabled = value;
                }
            }
        }

        /// <summary>
        ///     It allows to configure the maximum allowable force from the motor on the joint. This helps to provide the physically
        ///     realistic effect of a limited amount of power for the motor. Similarly, setting this to a negative value will
        ///     provide essentially infinite power
        ///     to the motor in the event that its position is not matching the position goal, which can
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
                    ((Physics.LineSliderJoint)this.PhysicsJoint3D).MotorMaxForce = value;
                }
            }
        }

        /// <summary>
        /// It allows to configure a limit on the amount of force which the motor can use to achieve its goal position. This can
        /// be used to increase the stability of the joint when resting against external contacts.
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
                    ((Physics.LineSliderJoint)this.PhysicsJoint3D).MotorDamping = value;
                }
            }
        }

        /// <summary>
        /// It allows to configure the goal position of the motor on the slider axis.
        /// </summary>
        public float MotorGoalDistance
        {
            get
            {
                return this.motorGoalDistance;
            }

            set
            {
                this.motorGoalDistance = value;

                // The public name MotorGoalDistance maps to the joint's MotorServoGoal.
                if (this.PhysicsJoint3D != null)
                {
                    ((Physics.LineSliderJoint)this.PhysicsJoint3D).MotorServoGoal = value;
                }
            }
        }

        /// <summary>
        /// It allows to configure the maximum stiffness force of the motor
        /// </summary>
        public float MotorStiffness
        {
            get
            {
                return this.motorStiffness;
            }

            set
            {
                this.motorStiffness = value;

                if (this.PhysicsJoint3D != null)
                {
                    ((Physics.LineSliderJoint)this.PhysicsJoint3D).MotorStiffness = value;
                }
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LineSliderJoint" /> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity</param>
        /// <param name="lineAnchor">The line anchor</param>
        /// <param name="lineDirection">The line direction</param>
        /// <param name="pointAnchor">The point anchor</param>
        public LineSliderJoint(Entity connectedEntity, Vector3 lineAnchor, Vector3 lineDirection, Vector3 pointAnchor)
        {
            if (connectedEntity == null)
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;
            this.lineDirection = lineDirection;
            this.lineAnchor = lineAnchor;
            this.pointAnchor = pointAnchor;
        }

        /// <summary>
        ///     Method called when is initialized.
        /// </summary>
        protected override void Initialize()
        {
            // The argument order here is line anchor, then direction, then point anchor, which
            // differs from the constructor's parameter order only in naming; both pass the same
            // stored fields.
            this.PhysicsJoint3D = this.Owner.Scene.PhysicsManager.Simulation3D.CreateLineSliderJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody, this.lineAnchor, this.lineDirection, this.pointAnchor);

            // Every cached motor value is applied once the joint exists, so settings made before
            // initialization take effect.
            var joint = ((Physics.LineSliderJoint)this.PhysicsJoint3D);
            joint.IsMotorEnabled = this.isMotorEnabled;
            joint.MotorDamping = this.motorDamping;
            joint.MotorServoGoal = this.motorGoalDistance;
            joint.MotorMaxForce = this.motorMaxForce;
            joint.MotorStiffness = this.motorStiffness;
        }

        /// <summary>
        ///     Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // Body B comes from the connected entity and must exist; it is registered as a
            // dependency.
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
            // Removal happens only if Initialize created the joint; the reference is then cleared.
            if (this.PhysicsJoint3D != null)
            {
                this.Owner.Scene.PhysicsManager.Simulation3D.RemoveJoint(this.PhysicsJoint3D);
                this.PhysicsJoint3D = null;
            }
        }
    }
}
