using System;
using WaveEngine.Common.Math;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// PrismaticJoint2D: It is used to build linear slider mechanis such as an elevator.
    /// </summary>
    public class PrismaticJoint2D : Joint2D
    {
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
        /// The freedom axis.
        /// </summary>
        private Vector2 freedomAxis;

        /// <summary>
        /// The motor enabled.
        /// </summary>
        private bool motorEnabled;

        /// <summary>
        /// The motor speed.
        /// </summary>
        private float motorSpeed;

        /// <summary>
        /// The max motor force.
        /// </summary>
        private float maxMotorForce;

        /// <summary>
        /// The limit enabled.
        /// </summary>
        private bool limitEnabled;

        /// <summary>
        /// The lower limit.
        /// </summary>
        private float lowerLimit;

        /// <summary>
        /// The upper limit.
        /// </summary>
        private float upperLimit;

        /// <summary>
        /// Gets or sets a value indicating whether [motor enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [motor enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool MotorEnabled
        {
            get
            {
                // Once the joint exists the simulation value is returned; before that it is the
                // stored value.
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
        /// Gets or sets the motor speed. This value represents the linear motor speed in radians per second.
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
        /// Gets or sets the maximum torque.
        /// </summary>
        /// <value>
        /// The maximum torque.
        /// </value>
        public float MaxMotorForce
        {
            get
            {
                if (this.physicsJoint2D != null)
                {
                    return this.physicsJoint2D.MaxMotorForce;
                }

                return this.maxMotorForce;
            }

            set
            {
                this.maxMotorForce = value;
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.MaxMotorForce = this.maxMotorForce;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [limit enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [limit enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool LimitEnabled
        {
            get
            {
                if (this.physicsJoint2D != null)
                {
                    return this.physicsJoint2D.LimitEnabled;
                }

                return this.limitEnabled;
            }

            set
            {
                this.limitEnabled = value;
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.LimitEnabled = this.limitEnabled;
                }
            }
        }

        /// <summary>
        /// Gets or sets the lower limit.
        /// </summary>
        /// <value>
        /// The lower limit.
        /// </value>
        public float LowerLimit
        {
            get
            {
                if (this.physicsJoint2D != null)
                {
                    // Limits are kept in simulation units and converted for display on read.
                    return Physic2DConvertUnits.ToDisplayUnits(this.physicsJoint2D.LowerLimit);
                }

                return Physic2DConvertUnits.ToDisplayUnits(this.lowerLimit);
            }

            set
            {
                // Converts to simulation units on write, so the stored field and the joint share
                // one unit.
                this.lowerLimit = Physic2DConvertUnits.ToSimUnits(value);
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.LowerLimit = this.lowerLimit;
                }
            }
        }

        /// <summary>
        /// Gets or sets the upper limit.
        /// </summary>
        /// <value>
        /// The upper limit.
        /// </value>
        public float UpperLimit
        {
            get
            {
                if (this.physicsJoint2D != null)
                {
                    return Physic2DConvertUnits.ToDisplayUnits(this.physicsJoint2D.UpperLimit);
                }

                return Physic2DConvertUnits.ToDisplayUnits(this.upperLimit);
            }

            set
            {
                this.upperLimit = Physic2DConvertUnits.ToSimUnits(value);
                if (this.physicsJoint2D != null)
                {
                    this.physicsJoint2D.UpperLimit = this.upperLimit;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrismaticJoint2D" /> class.
        /// </summary>
        /// <param name="connectedEntity">The connected entity.</param>
        /// <param name="localAnchorA">The local anchor of the first rigidbody.</param>
        /// <param name="localAnchorB">The local anchor of the second rigidbody.</param>
        /// <param name="axis">The freedom axis.</param>
        public PrismaticJoint2D(Entity connectedEntity, Vector2 localAnchorA, Vector2 localAnchorB, Vector2 axis)
        {
            if (connectedEntity == null)
            {
                throw new ArgumentNullException("ConnectedEntity cannot be null.");
            }

            this.connectedEntity = connectedEntity;
            this.localAnchorA = localAnchorA;
            this.localAnchorB = localAnchorB;
            this.freedomAxis = axis;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Needs RigidBodyB from ResolveDependencies; the axis is the only direction the bodies
            // may slide along.
            this.physicsJoint2D = this.Owner.Scene.PhysicsManager.Simulation2D.CreatePrismaticJoint(this.RigidBodyA.PhysicsBody, this.RigidBodyB.PhysicsBody, this.localAnchorA, this.localAnchorB, this.freedomAxis);

            // Values set before the joint existed are pushed now, so set-before-init and
            // set-after-init behave the same.
            this.physicsJoint2D.MotorEnabled = this.motorEnabled;
            this.physicsJoint2D.MotorSpeed = this.motorSpeed;
            this.physicsJoint2D.MaxMotorForce = this.maxMotorForce;
            this.physicsJoint2D.LimitEnabled = this.limitEnabled;
            this.physicsJoint2D.LowerLimit = this.lowerLimit;
            this.physicsJoint2D.UpperLimit = this.upperLimit;
            this.physicsJoint2D.BreakPoint = this.breakpoint;

            base.Initialize();
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // Throws when the connected entity has no RigidBody2D, since the joint needs a second
            // body.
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
                // Removes the joint from the simulation so the slider no longer constrains the
                // bodies.
                this.Owner.Scene.PhysicsManager.Simulation2D.RemoveJoint(this.physicsJoint2D);
                this.physicsJoint2D = null;
            }
        }
    }
}
