// Stands in for the physics engine's 3D body: a Jitter2 rigid body seen through the engine's types.
using System;
using Jitter2.Dynamics;
using Jitter2.LinearMath;
using WaveEngine.Common.Math;

namespace WaveEngine.Physics
{
    /// <summary>A 3D body of a <see cref="Simulation3D"/>.</summary>
    public class PhysicsBody3D
    {
        /// <summary>The Jitter2 body; its Tag points back here.</summary>
        internal readonly RigidBody Body;

        /// <summary>The body's collision group.</summary>
        internal Collision3DGroup Group = Collision3DGroup.DefaulCollisionGroup;

        private float staticFriction;
        private float kineticFriction;

        /// <summary>Initializes a new instance of the <see cref="PhysicsBody3D"/> class.</summary>
        internal PhysicsBody3D(RigidBody body)
        {
            this.Body = body;
            body.Tag = this;
        }

        /// <summary>Handles a new contact of the body.</summary>
        public delegate void Collision3DEventHandler(Collision3DEventArgs args);

        /// <summary>Raised after a simulation update for each contact that began in it.</summary>
        public event Collision3DEventHandler OnCollision;

        /// <summary>Gets or sets the centre of the body.</summary>
        public Vector3 Position
        {
            get { return JitterConvert.ToVector3(this.Body.Position); }
            set { this.Body.Position = JitterConvert.ToJitter(value); }
        }

        /// <summary>Gets or sets the orientation as rotations in radians about X, Y and Z, applied Z first, then X, then Y.</summary>
        public Vector3 Rotation
        {
            get
            {
                JQuaternion q = this.Body.Orientation;
                float pitch = (float)Math.Asin(Math.Clamp(-2 * ((q.Y * q.Z) - (q.W * q.X)), -1f, 1f));
                float yaw = (float)Math.Atan2(2 * ((q.X * q.Z) + (q.W * q.Y)), 1 - (2 * ((q.X * q.X) + (q.Y * q.Y))));
                float roll = (float)Math.Atan2(2 * ((q.X * q.Y) + (q.W * q.Z)), 1 - (2 * ((q.X * q.X) + (q.Z * q.Z))));
                return new Vector3(pitch, yaw, roll);
            }

            set
            {
                this.Body.Orientation = JQuaternion.CreateRotationY(value.Y) * JQuaternion.CreateRotationX(value.X) * JQuaternion.CreateRotationZ(value.Z);
            }
        }

        /// <summary>Gets the orientation.</summary>
        public Quaternion Orientation
        {
            get { return JitterConvert.ToQuaternion(this.Body.Orientation); }
        }

        /// <summary>Gets or sets the linear velocity; a static mesh keeps none.</summary>
        public Vector3 LinearVelocity
        {
            get { return JitterConvert.ToVector3(this.Body.Velocity); }

            set
            {
                if (this.Body.MotionType != MotionType.Static)
                {
                    this.Body.Velocity = JitterConvert.ToJitter(value);
                }
            }
        }

        /// <summary>Gets or sets the angular velocity; a static mesh keeps none.</summary>
        public Vector3 AngularVelocity
        {
            get { return JitterConvert.ToVector3(this.Body.AngularVelocity); }

            set
            {
                if (this.Body.MotionType != MotionType.Static)
                {
                    this.Body.AngularVelocity = JitterConvert.ToJitter(value);
                }
            }
        }

        /// <summary>Gets or sets the owner's object.</summary>
        public object UserData { get; set; }

        /// <summary>Sets the mass; a static mesh keeps none.</summary>
        public float Mass
        {
            set
            {
                if (this.Body.MotionType != MotionType.Static)
                {
                    this.Body.SetMassInertia(value);
                }
            }
        }

        /// <summary>Sets whether the body is moved by code only, unaffected by forces and contacts; a static mesh stays static.</summary>
        public bool IsKinectic
        {
            set
            {
                if (this.Body.MotionType != MotionType.Static)
                {
                    this.Body.MotionType = value ? MotionType.Kinematic : MotionType.Dynamic;
                }
            }
        }

        /// <summary>Sets the bounciness, from 0 to 1.</summary>
        public float Restitution
        {
            set { this.Body.Restitution = value; }
        }

        /// <summary>Sets the friction at rest; Jitter2 has one coefficient, the mean of both.</summary>
        public float StaticFriction
        {
            set
            {
                this.staticFriction = value;
                this.Body.Friction = (this.staticFriction + this.kineticFriction) / 2;
            }
        }

        /// <summary>Sets the friction while sliding; Jitter2 has one coefficient, the mean of both.</summary>
        public float KineticFriction
        {
            set
            {
                this.kineticFriction = value;
                this.Body.Friction = (this.staticFriction + this.kineticFriction) / 2;
            }
        }

        /// <summary>Sets whether fast motion is swept so the body does not tunnel through others.</summary>
        public bool EnableContinousContact
        {
            set { this.Body.EnableCcd = value; }
        }

        /// <summary>Puts the body in a collision group.</summary>
        public void SetCollisionGroup(Collision3DGroup group)
        {
            this.Group = group;
        }

        /// <summary>Applies an impulse at the centre of mass.</summary>
        public void ApplyLinearImpulse(ref Vector3 impulse)
        {
            JVector value = JitterConvert.ToJitter(impulse);
            this.Body.ApplyImpulse(in value);
        }

        /// <summary>Raises <see cref="OnCollision"/>.</summary>
        internal void RaiseCollision(Collision3DEventArgs args)
        {
            if (this.OnCollision != null)
            {
                this.OnCollision(args);
            }
        }
    }
}
