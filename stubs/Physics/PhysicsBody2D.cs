// Stands in for the physics engine's 2D body: a circle or a rectangle that the 2D simulation moves, in metres.
using System;
using System.Collections.Generic;
using WaveEngine.Common.Math;

namespace WaveEngine.Physics
{
    /// <summary>A circle or rectangle body of a <see cref="Simulation2D"/>.</summary>
    public class PhysicsBody2D
    {
        /// <summary>The circle's radius, or 0 for a rectangle.</summary>
        internal float Radius;

        /// <summary>The rectangle's half width and half height.</summary>
        internal Vector2 HalfSize;

        /// <summary>The torque to apply in the next step.</summary>
        internal float Torque;

        /// <summary>Initializes a new instance of the <see cref="PhysicsBody2D"/> class.</summary>
        internal PhysicsBody2D(Vector2 position, float radius, Vector2 halfSize)
        {
            this.Position = position;
            this.Radius = radius;
            this.HalfSize = halfSize;
            this.Mass = 1;
            this.Enabled = true;
        }

        /// <summary>Handles the start of an overlap with another body.</summary>
        public delegate void Collision2DEventHandler(Collision2DEventArgs args);

        /// <summary>Raised after a simulation update for each overlap that began in it.</summary>
        public event Collision2DEventHandler OnCollision;

        /// <summary>Gets or sets the centre.</summary>
        public Vector2 Position { get; set; }

        /// <summary>Gets or sets the rotation in radians.</summary>
        public float Rotation { get; set; }

        /// <summary>Gets or sets the linear velocity.</summary>
        public Vector2 LinearVelocity { get; set; }

        /// <summary>Gets or sets the angular velocity in radians a second.</summary>
        public float AngularVelocity { get; set; }

        /// <summary>Gets or sets the owner's object.</summary>
        public object UserData { get; set; }

        /// <summary>Gets or sets the mass; 0 or less makes the body immovable.</summary>
        public float Mass { get; set; }

        /// <summary>Gets or sets whether only its own velocity moves the body: no gravity, impulses or contacts.</summary>
        public bool IsKinectic { get; set; }

        /// <summary>Gets or sets the bounciness, from 0 to 1.</summary>
        public float Restitution { get; set; }

        /// <summary>Gets or sets the friction coefficient.</summary>
        public float Friction { get; set; }

        /// <summary>Gets or sets whether fast motion should be swept; the stand-in steps at most 1/60 s instead.</summary>
        public bool EnableContinousContact { get; set; }

        /// <summary>Gets or sets whether the body never turns.</summary>
        public bool FixedRotation { get; set; }

        /// <summary>Gets or sets the linear damping.</summary>
        public float Damping { get; set; }

        /// <summary>Gets or sets the categories the body is in.</summary>
        public int CollisionCategories { get; set; }

        /// <summary>Gets or sets the categories the body collides with.</summary>
        public int CollidesWith { get; set; }

        /// <summary>Gets or sets whether gravity leaves the body alone.</summary>
        public bool IgnoreGravity { get; set; }

        /// <summary>Gets or sets whether the body takes part in the simulation.</summary>
        public bool Enabled { get; set; }

        /// <summary>Gets the inverse of the mass, 0 when immovable.</summary>
        internal float InverseMass
        {
            get { return this.IsKinectic || this.Mass <= 0 ? 0 : 1 / this.Mass; }
        }

        /// <summary>Gets the inverse of the moment of inertia, 0 when the body cannot turn.</summary>
        internal float InverseInertia
        {
            get
            {
                float squares = this.Radius > 0 ? this.Radius * this.Radius / 2 : ((this.HalfSize.X * this.HalfSize.X) + (this.HalfSize.Y * this.HalfSize.Y)) / 3;
                return this.FixedRotation || squares <= 0 ? 0 : this.InverseMass / squares;
            }
        }

        /// <summary>Applies an impulse at the centre.</summary>
        public void ApplyLinearImpulse(ref Vector2 impulse)
        {
            this.LinearVelocity += impulse * this.InverseMass;
        }

        /// <summary>Applies an angular impulse.</summary>
        public void ApplyAngularImpulse(float impulse)
        {
            this.AngularVelocity += impulse * this.InverseInertia;
        }

        /// <summary>Applies a torque during the next step.</summary>
        public void ApplyTorque(float torque)
        {
            this.Torque += torque;
        }

        /// <summary>Dot product.</summary>
        internal static float Dot(Vector2 a, Vector2 b)
        {
            return (a.X * b.X) + (a.Y * b.Y);
        }

        /// <summary>Adds the axes along which this body may be separated from the other.</summary>
        internal void AddAxes(List<Vector2> axes, PhysicsBody2D other)
        {
            if (this.Radius <= 0)
            {
                axes.Add(this.Axis(0));
                axes.Add(this.Axis(1));
                return;
            }

            Vector2 toward = (other.Radius > 0 ? other.Position : other.Closest(this.Position)) - this.Position;
            float length = (float)Math.Sqrt(Dot(toward, toward));
            if (length > 1e-6f)
            {
                axes.Add(toward / length);
            }
            else if (other.Radius > 0)
            {
                axes.Add(new Vector2(0, 1));
            }
        }

        /// <summary>Gets half the length of the body's shadow on an axis.</summary>
        internal float Extent(Vector2 axis)
        {
            if (this.Radius > 0)
            {
                return this.Radius;
            }

            return Math.Abs(this.HalfSize.X * Dot(this.Axis(0), axis)) + Math.Abs(this.HalfSize.Y * Dot(this.Axis(1), axis));
        }

        /// <summary>Gets the body's farthest point in a direction.</summary>
        internal Vector2 Support(Vector2 direction)
        {
            if (this.Radius > 0)
            {
                return this.Position + (direction * this.Radius);
            }

            return this.Position + (this.Axis(0) * (this.HalfSize.X * Math.Sign(Dot(this.Axis(0), direction)))) + (this.Axis(1) * (this.HalfSize.Y * Math.Sign(Dot(this.Axis(1), direction))));
        }

        /// <summary>Raises <see cref="OnCollision"/>.</summary>
        internal void RaiseCollision(Collision2DEventArgs args)
        {
            if (this.OnCollision != null)
            {
                this.OnCollision(args);
            }
        }

        /// <summary>Gets the rectangle's point nearest to a point.</summary>
        private Vector2 Closest(Vector2 point)
        {
            Vector2 local = point - this.Position;
            float x = Math.Clamp(Dot(local, this.Axis(0)), -this.HalfSize.X, this.HalfSize.X);
            float y = Math.Clamp(Dot(local, this.Axis(1)), -this.HalfSize.Y, this.HalfSize.Y);
            return this.Position + (this.Axis(0) * x) + (this.Axis(1) * y);
        }

        /// <summary>Gets the rectangle's X (0) or Y (1) axis as rotated.</summary>
        private Vector2 Axis(int index)
        {
            float cos = (float)Math.Cos(this.Rotation);
            float sin = (float)Math.Sin(this.Rotation);
            return index == 0 ? new Vector2(cos, sin) : new Vector2(-sin, cos);
        }
    }
}
