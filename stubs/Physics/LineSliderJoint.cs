// Stands in for the physics engine's 3D line slider joint: a Jitter2 point-on-line constraint and a servo along the line.
using Jitter2.Dynamics.Constraints;

namespace WaveEngine.Physics
{
    /// <summary>Keeps a point of body B on a line of body A, with a servo that drives the distance along the line.</summary>
    public class LineSliderJoint : PhysicsJoint3D
    {
        private float stiffness;
        private float damping;

        /// <summary>Initializes a new instance of the <see cref="LineSliderJoint"/> class.</summary>
        internal LineSliderJoint(params Constraint[] constraints)
            : base(constraints)
        {
        }

        /// <summary>Sets whether the servo drives the slider.</summary>
        public bool IsMotorEnabled
        {
            set { this.Servo.IsEnabled = value; }
        }

        /// <summary>Sets the largest force of the servo; a negative value means no limit.</summary>
        public float MotorMaxForce
        {
            set { this.Servo.MaximumForce = value < 0 ? float.PositiveInfinity : value; }
        }

        /// <summary>Sets the servo's damping.</summary>
        public float MotorDamping
        {
            set
            {
                this.damping = value;
                this.UpdateSpring();
            }
        }

        /// <summary>Sets the distance along the line the servo drives toward.</summary>
        public float MotorServoGoal
        {
            set { this.Servo.TargetPosition = value; }
        }

        /// <summary>Sets the servo's stiffness.</summary>
        public float MotorStiffness
        {
            set
            {
                this.stiffness = value;
                this.UpdateSpring();
            }
        }

        private LinearAxisServo Servo
        {
            get { return (LinearAxisServo)this.Constraints[1]; }
        }

        /// <summary>
        /// Turns stiffness and damping into a soft constraint over a 1/60 s step: softness is the compliance,
        /// bias the share of the error corrected each step. Without either, the servo keeps Jitter2's defaults.
        /// </summary>
        private void UpdateSpring()
        {
            float step = 1f / 60f;
            float denominator = this.damping + (step * this.stiffness);
            if (denominator > 0)
            {
                this.Servo.Softness = 1f / denominator;
                this.Servo.Bias = step * this.stiffness / denominator;
            }
        }
    }
}
