// Stands in for the physics engine's 3D hinge joint: a Jitter2 hinge angle, ball socket and angular motor.
using Jitter2.Dynamics.Constraints;

namespace WaveEngine.Physics
{
    /// <summary>A hinge between two bodies, with a motor about its axis.</summary>
    public class HingeJoint : PhysicsJoint3D
    {
        /// <summary>Initializes a new instance of the <see cref="HingeJoint"/> class.</summary>
        internal HingeJoint(params Constraint[] constraints)
            : base(constraints)
        {
        }

        /// <summary>Sets whether the motor drives the hinge.</summary>
        public bool IsMotorEnabled
        {
            set { this.Motor.IsEnabled = value; }
        }

        /// <summary>Sets the angular velocity the motor drives toward.</summary>
        public float MotorVelocity
        {
            set { this.Motor.TargetVelocity = value; }
        }

        /// <summary>Sets the largest torque of the motor; a negative value means no limit.</summary>
        public float MotorMaxForce
        {
            set { this.Motor.MaximumTorque = value < 0 ? float.PositiveInfinity : value; }
        }

        /// <summary>Sets the motor's softness; Jitter2's angular motor has none, so the value is not used.</summary>
        public float MotorDamping
        {
            set { }
        }

        private AngularMotor Motor
        {
            get { return (AngularMotor)this.Constraints[2]; }
        }
    }
}
