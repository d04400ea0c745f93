// Stands in for the physics engine's 2D joints: one class holds every joint kind's settings.
// The 2D stand-in does not solve joints; it keeps them until they or their bodies are removed.
using WaveEngine.Common.Math;

namespace WaveEngine.Physics
{
    /// <summary>A joint between 2D bodies, or between a body and a world point.</summary>
    public class PhysicsJoint2D
    {
        /// <summary>The first body.</summary>
        internal PhysicsBody2D BodyA;

        /// <summary>The second body, if any.</summary>
        internal PhysicsBody2D BodyB;

        /// <summary>The anchor on body A.</summary>
        internal Vector2 LocalAnchorA;

        /// <summary>The anchor on body B.</summary>
        internal Vector2 LocalAnchorB;

        /// <summary>The axis a prismatic joint slides along.</summary>
        internal Vector2 Axis;

        /// <summary>Initializes a new instance of the <see cref="PhysicsJoint2D"/> class.</summary>
        internal PhysicsJoint2D(PhysicsBody2D bodyA, PhysicsBody2D bodyB, float breakPoint)
        {
            this.BodyA = bodyA;
            this.BodyB = bodyB;
            this.BreakPoint = breakPoint;
        }

        /// <summary>Handles the breaking of a joint.</summary>
        public delegate void BrokeEventHandler(PhysicsJoint2D sender, float jointError);

        /// <summary>Raised when the joint breaks; an unsolved joint never does.</summary>
        public event BrokeEventHandler OnBroke;

        /// <summary>Gets or sets the error beyond which the joint breaks.</summary>
        public float BreakPoint { get; set; }

        /// <summary>Gets or sets the length of a distance joint.</summary>
        public float Length { get; set; }

        /// <summary>Gets or sets whether the motor is on.</summary>
        public bool MotorEnabled { get; set; }

        /// <summary>Gets or sets the motor speed.</summary>
        public float MotorSpeed { get; set; }

        /// <summary>Gets or sets the largest motor force.</summary>
        public float MaxMotorForce { get; set; }

        /// <summary>Gets or sets whether the translation limits apply.</summary>
        public bool LimitEnabled { get; set; }

        /// <summary>Gets or sets the lower translation limit.</summary>
        public float LowerLimit { get; set; }

        /// <summary>Gets or sets the upper translation limit.</summary>
        public float UpperLimit { get; set; }

        /// <summary>Gets or sets the motor torque.</summary>
        public float MotorTorque { get; set; }

        /// <summary>Gets or sets the largest motor torque.</summary>
        public float MotorMaxTorque { get; set; }

        /// <summary>Gets or sets the world point a mouse joint pulls toward.</summary>
        public Vector2 WorldAnchorB { get; set; }
    }
}
