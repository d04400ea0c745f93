using System;
using WaveEngine.Common.Math;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Revolute joint 2D.
    /// </summary>
    public class RevoluteJoint2D : Joint2D
    {
        /// <summary>
        /// The motor enabled.
        /// </summary>
        private bool motorEnabled;

        /// <summary>
        /// The motor speed.
        /// </summary>
        private float motorSpeed;

        /// <summary>
        /// The motor torque.
        /// </summary>
        private float motorTorque;

        /// <summary>
        /// The motor max torque.
        /// </summary>
        private float motorMaxTorque;

        /// <summary>
        /// The connected entity reference.
        /// </summary>
        private Entity connectedEntity;

        /// <summary>
        /// The local anchor A.
        /// </summary>
        private Vector2 localAnchorA;

        /// <summary>
        /// The local anchor B.
        /// </summary>
        private Vector2 localAnchorB;

        /// <summary>
        /// Gets or sets a value indicating whether [motor enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [motor enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool MotorEnabled
        {
            get
            {
                // Reads the live joint once it exists; otherwise the value stored for Initialize.
                if (this.physicsJoint2D != null)
                {
                    return this.physicsJoint2D.MotorEnabled;
                }

                return this.motorEnabled;
            }

            set
            {
                this.motorEnabled = value;
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.MotorEnabled = this.motorEnabled;
                }
            }
        }

        /// <summary>
        /// Gets or sets the motor speed. This value represents the angular motor speed in radians per second.
        /// </summary>
        /// <value>
        /// The speed.
        /// </value>
        public float MotorSpeed
        {
            get
            {
                if (this.physicsJoint2D != null)
                {
                    return this.physicsJoint2D.MotorSpeed;
                }

                return this.motorSpeed;
            }

            set
            {
                this.motorSpeed = value;
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.MotorSpeed = this.motorSpeed;
                }
            }
        }

        /// <summary>
        /// Gets the motor torque. Calulated from the motorSpeed.
        /// if motorspeed > 0 this value if it is a positive value 
        /// otherwise it is a negative value
        /// </summary>
        /// <value>
        /// The motor torque.
        /// </value>
        public float MotorTorque
        {
            get
            {
                if (this.physicsJoint2D != null)
                {
                    return this.physicsJoint2D.MotorTorque;
                }

                return this.motorTorque;
            }

            // Stored like the other motor values and pushed to the joint when it exists.
            set
            {
                this.motorTorque = value;
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.MotorTorque = this.motorTorque;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum torque.
        /// </summary>
        /// <value>
        /// The maximum torque.
        /// </value>
        public float MotorMaxTorque
        {
            get
            {
                if (this.physicsJoint2D != null)
                {
                    return this.physicsJoint2D.MotorMaxTorque;
                }

                return this.motorMaxTorque;
            }

            set
            {
                this.motorMaxTorque = value;
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.MotorMaxTorque = this.motorMaxTorque;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RevoluteJoint2D" /> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity.</param>
        /// <param name="localAnchorA">The local anchor of the first rigidbody.</param>
        /// <param name="localAnchorB">The local anchor of the second rigidbody.</param>
        public RevoluteJoint2D(Entity connectedEntity, Vector2 localAnchorA, Vector2 localAnchorB)
        {
            if (connectedEntity == null)
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;
            this.localAnchorA = localAnchorA;
            this.localAnchorB = localAnchorB;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Needs RigidBodyB from ResolveDependencies; the bodies may only rotate about the
            // shared anchors.
            this.physicsJoint2D = this.Owner.Scene.PhysicsManager.Simulation2D.CreateRevoluteJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody, this.localAnchorA, this.localAnchorB, this.breakpoint);

            // Pushes the motor values set before creation, so set order relative to Initialize
            // does not matter.
            this.physicsJoint2D.MotorEnabled = this.motorEnabled;
            this.physicsJoint2D.MotorSpeed = this.motorSpeed;
            this.physicsJoint2D.MotorMaxTorque = this.motorMaxTorque;
            this.physicsJoint2D.MotorTorque = this.motorTorque;

            base.Initialize();
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // Throws when the connected entity has no RigidBody2D.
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
                // Removes the joint from the simulation before dropping the reference.
                this.Owner.Scene.PhysicsManager.Simulation2D.RemoveJoint(this.physicsJoint2D);
                this.physicsJoint2D = null;
            }
        }
    }
}
