using System;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Behavior that mirrors a simulation body onto Transform2D; properties set before Initialize
    /// are cached and copied to the body when it is created.
    /// </summary>
    public sealed class RigidBody2D : Behavior, IDisposable
    {
        public delegate void Physic2DEventHandler(object sender, Physic2DCollisionEventArgs args);
        /// <summary>
        /// Shared counter that gives each instance a distinct component name.
        /// </summary>
        private static int instances = 0;

        internal Physic2DCategory Categories = Physic2DCategory.Cat1;

        internal Physic2DCategory CollidesWithCategories = Physic2DCategory.All;

        [RequiredComponent]
        public Transform2D Transform2D;

        [RequiredComponent(false)]
        public Collider2D ShapeCollider;

        // delegates
        private Physic2DEventHandler onPhysic2DCollision;

        /// <summary>
        /// OnPhysic2DCollision event handler.
        /// </summary>
        public event Physic2DEventHandler OnPhysic2DCollision
        {
            add
            {
                // Lock-free add: retry Delegate.Combine until no other thread replaced the handler
                // between the read and the CompareExchange.
                Physic2DEventHandler oldDelegate;
                Physic2DEventHandler assumedDelegate = this.onPhysic2DCollision;
                do
                {
                    oldDelegate = assumedDelegate;
                    Physic2DEventHandler newDelegate = (Physic2DEventHandler)Delegate.Combine(oldDelegate, value);
                    assumedDelegate = System.Threading.Interlocked.CompareExchange<Physic2DEventHandler>(ref this.onPhysic2DCollision, newDelegate, oldDelegate);
                }
                while (assumedDelegate != oldDelegate);
            }

            remove
            {
                // Same retry loop as add; removing a handler that was never added leaves the list
                // as it was.
                Physic2DEventHandler oldDelegate;
                Physic2DEventHandler assumedDelegate = this.onPhysic2DCollision;
                do
                {
                    oldDelegate = assumedDelegate;
                    Physic2DEventHandler newDelegate = (Physic2DEventHandler)Delegate.Remove(oldDelegate, value);
                    assumedDelegate = System.Threading.Interlocked.CompareExchange<Physic2DEventHandler>(ref this.onPhysic2DCollision, newDelegate, oldDelegate);
                }
                while (assumedDelegate != oldDelegate);
            }
        }

        internal PhysicsBody2D PhysicsBody;

        private float mass;
        private bool isKinematic;
        private float friction;
        private float restitution;
        private bool fixedRotation;
        private bool enableContinuousContact;
        private bool activeNotification = true;

        private Vector2 internalPosition;
        private Vector2 linearVelocity;
        private float angularVelocity;
        private float damping;
        private float rotation;
        private bool ignoreGravity;

        private bool disposed;
        private bool enabled;

        /// <summary>
        /// Defaults stay in fields until Initialize copies them to the body, so any of them may be
        /// changed first.
        /// </summary>
        public RigidBody2D()
            : base("RigidBody2D" + (instances++), FamilyType.Physics)
        {
            this.mass = 2;
            this.isKinematic = false;
            this.restitution = 0.3f;
            this.friction = 0.5f;
            this.damping = 0.4f;
            this.fixedRotation = false;
            this.internalPosition = Vector2.Zero;
            this.Transform2D = null;
            this.enableContinuousContact = false;
            this.ShapeCollider = null;
            this.IgnoreGravity = false;
            this.linearVelocity = Vector2.Zero;
            this.angularVelocity = 0.0f;
        }

        /// <summary>
        /// Gets or sets the linear velocity of the center of mass.
        /// </summary>
        /// <value>The linear velocity of the center of mass.</value>
        public Vector2 LinearVelocity
        {
            // With a live body the simulation value wins and is cached, so the value stays
            // readable after the body is gone.
            get
            {
                if (this.PhysicsBody != null)
                {
                    this.linearVelocity = this.PhysicsBody.LinearVelocity;
                }

                return this.linearVelocity;
            }

            // Before Initialize only the field is stored; Initialize pushes it to the body.
            set
            {
                this.linearVelocity = value;

                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.LinearVelocity = this.linearVelocity;
                }
            }
        }

        /// <summary>
        /// Gets or sets the angular velocity.
        /// </summary>
        /// <value>The angular velocity.</value>
        public float AngularVelocity
        {
            // Same caching rule as LinearVelocity.
            get
            {
                if (this.PhysicsBody != null)
                {
                    this.angularVelocity = this.PhysicsBody.AngularVelocity;
                }

                return this.angularVelocity;
            }

            set
            {
                this.angularVelocity = value;

                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.AngularVelocity = this.angularVelocity;
                }
            }
        }

        /// <summary>
        /// Define if this physic object is enabled. 
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                this.enabled = value;

                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.Enabled = this.enabled;
                }
            }
        }

        /// <summary>
        /// Gets or sets the friction property.
        /// </summary>
        /// <value>The friction property</value>
        public float Friction
        {
            get
            {
                return this.friction;
            }

            set
            {
                this.friction = value;

                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.Friction = this.friction;
                }
            }
        }

        /// <summary>
        /// Gets or sets the restitution (bounciness) property.
        /// </summary>
        /// <value>The restitution (bounciness) property.</value>
        public float Restitution
        {
            get
            {
                return this.restitution;
            }

            set
            {
                this.restitution = value;

                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.Restitution = this.restitution;
                }
            }
        }

        /// <summary>
        /// Gets or sets if the body is fixed rotation.
        /// </summary>
        /// <value>A bool that specifies if is fixed rotation.</value>
        public bool FixedRotation
        {
            get
            {
                return this.fixedRotation;
            }

            set
            {
                this.fixedRotation = value;

                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.FixedRotation = this.fixedRotation;
                }
            }
        }

        /// <summary>
        /// Gets or sets the mass.
        /// </summary>
        /// <value>The mass.</value>
        public float Mass
        {
            get
            {
                return this.mass;
            }

            set
            {
                this.mass = value;

                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.Mass = this.mass;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is kinematic.
        /// </summary>
        /// <value><c>true</c> if this instance is kinematic; otherwise, <c>false</c>.</value>
        public bool IsKinematic
        {
            get
            {
                return this.isKinematic;
            }

            set
            {
                this.isKinematic = value;

                if (this.PhysicsBody != null)
                {
                    // IsKinectic is the body's own member name and is kept as spelled.
                    this.PhysicsBody.IsKinectic = this.isKinematic;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the Continuous Contact Dectection (CCD) will be activated for fast moving objects
        /// </summary>
        public bool EnableContinuousContact
        {
            get
            {
                return this.enableContinuousContact;
            }

            set
            {
                this.enableContinuousContact = value;

                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.EnableContinousContact = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets if the gravity will be applied to this body
        /// </summary>
        public bool IgnoreGravity
        {
            get
            {
                return this.ignoreGravity;
            }

            set
            {
                this.ignoreGravity = value;
                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.IgnoreGravity = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the simulated linear damping.
        /// </summary>
        /// <value>The linear damping.</value>
        public float Damping
        {
            get
            {
                return this.damping;
            }

            set
            {
                this.damping = value;

                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.Damping = this.damping;
                }
            }
        }

        /// <summary>
        /// Gets or sets the rotation in radians.
        /// </summary>
        /// <value>The rotation in radians</value>
        public float Rotation
        {
            // Unlike the velocities, the simulation rotation is not cached here, so the field
            // keeps the last value set through this property.
            get
            {
                if (this.PhysicsBody != null)
                {
                    return this.PhysicsBody.Rotation;
                }

                return this.rotation;
            }

            set
            {
                this.rotation = value;
                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.Rotation = this.rotation;
                }
            }
        }

        /// <summary>
        /// Gets or sets the collision categories.
        /// </summary>
        /// <value>The collision categories.</value>
        public Physic2DCategory CollisionCategories
        {
            get
            {
                return this.Categories;
            }

            set
            {
                this.Categories = value;
                if (this.PhysicsBody != null)
                {
                    // Categories are flag values passed to the body as a plain int mask.
                    this.PhysicsBody.CollisionCategories = (int)this.Categories;
                }
            }
        }

        /// <summary>
        /// Gets or sets the collides with.
        /// </summary>
        /// <value>The collides with.</value>
        public Physic2DCategory CollidesWith
        {
            get
            {
                return this.CollidesWithCategories;
            }

            set
            {
                this.CollidesWithCategories = value;
                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.CollidesWith = (int)this.CollidesWithCategories;
                }
            }
        }

        /// <inheritdoc />
        protected override void Update(TimeSpan gameTime)
        {
            // The transform origin is forced to the centre every frame, because the position below
            // is computed as a centre point.
            if (this.Transform2D.Origin.X != 0.5 || this.Transform2D.Origin.Y != 0.5)
            {
                this.Transform2D.Origin.X = 0.5f;
                this.Transform2D.Origin.Y = 0.5f;
            }

            // Apply the physic position
            if (!this.isKinematic)
            {
                // Kinematic bodies are not copied back, so their Transform2D is left as set by
                // other code.
                this.internalPosition = Physic2DConvertUnits.ToDisplayUnits(this.PhysicsBody.Position);

                // Origin is FIXED at 0.5,0.5. Center position is relative to the center of this body.
                this.Transform2D.X = this.internalPosition.X - this.ShapeCollider.ShapeCenter.X;
                this.Transform2D.Y = this.internalPosition.Y - this.ShapeCollider.ShapeCenter.Y;
                this.Transform2D.Rotation = this.PhysicsBody.Rotation;
            }
        }

        /// <inheritdoc />
        protected override void Initialize()
        {
            // Create the simulation body and add it to the simulation
            this.PhysicsBody = this.ShapeCollider.CreatePhysicObject(this.Owner.Scene.PhysicsManager.Simulation2D);

            // Set the physics body properties
            this.PhysicsBody.Mass = this.mass;
            // Every cached value is pushed in one place, so settings made before the body existed
            // take effect.
            this.PhysicsBody.IsKinectic = this.isKinematic;
            this.PhysicsBody.Restitution = this.restitution;
            this.PhysicsBody.Friction = this.friction;
            this.PhysicsBody.EnableContinousContact = this.enableContinuousContact;
            this.PhysicsBody.FixedRotation = this.fixedRotation;
            this.PhysicsBody.Damping = this.damping;
            this.PhysicsBody.Rotation = this.rotation;
            this.PhysicsBody.CollisionCategories = (int)this.Categories;
            this.PhysicsBody.CollidesWith = (int)this.CollidesWithCategories;
            this.PhysicsBody.IgnoreGravity = this.ignoreGravity;
            this.PhysicsBody.LinearVelocity = this.linearVelocity;
            this.PhysicsBody.AngularVelocity = this.angularVelocity;
            // Removing before adding keeps one subscription if Initialize runs again.
            this.PhysicsBody.OnCollision -= this.OnCollision;
            this.PhysicsBody.OnCollision += this.OnCollision;
            // UserData points back here so OnCollision can cast both bodies to RigidBody2D.
            this.PhysicsBody.UserData = this;
            // Enabled follows the last ActiveNotification, not the Enabled property.
            this.PhysicsBody.Enabled = this.activeNotification;

            // Apply physics location
            this.internalPosition = Physic2DConvertUnits.ToDisplayUnits(this.PhysicsBody.Position);

            // Origin is FIXED at 0.5,0.5. Center position is relative to the center of this body.
            this.Transform2D.X = this.internalPosition.X - this.ShapeCollider.ShapeCenter.X;
            this.Transform2D.Y = this.internalPosition.Y - this.ShapeCollider.ShapeCenter.Y;
            this.Transform2D.Rotation = this.PhysicsBody.Rotation;
        }

        /// <summary>
        /// Wraps engine collision data into the public event args. Only raised when someone is
        /// subscribed.
        /// </summary>
        private void OnCollision(Collision2DEventArgs args)
        {
            if (this.onPhysic2DCollision != null)
            {
                var collisionArgs = new Physic2DCollisionEventArgs()
                {
                    Normal = args.Normal,
                    PointA = args.PointA,
                    PointB = args.PointB,
                    Body2DA = (RigidBody2D)args.Body2DA.UserData,
                    Body2DB = (RigidBody2D)args.Body2DB.UserData,
                };

                this.onPhysic2DCollision.Invoke(this, collisionArgs);
            }
        }

        /// <summary>
        /// Releases all resource used by this <see cref="WaveEngine.Framework.Physics2D.RigidBody2D"/> object. 
        /// </summary>
        /// <param name="disposing">If set to <c>true</c> it release all resources.</param>
        private void Dispose(bool disposing)
        {
            // Repeat calls do nothing. The body is removed from the simulation only if it was
            // created and an owner exists.
            if (!this.disposed)
            {
                if (disposing && this.PhysicsBody != null)
                {
                    // Free managed resources
                    this.PhysicsBody.OnCollision -= this.OnCollision;
                    if (this.Owner != null)
                    {
                        this.Owner.Scene.PhysicsManager.Simulation2D.RemoveRigidBody(this.PhysicsBody);
                    }
                }
            }

            this.disposed = true;
        }

        /// <summary>
        /// Applies an linera impulse to the center of mass.
        /// </summary>
        /// <param name="impulse">The world impulse.</param>
        public void ApplyLinearImpulse(Vector2 impulse)
        {
            this.PhysicsBody.ApplyLinearImpulse(ref impulse);
        }

        /// <summary>
        /// Applies an angular impulse to the rigidbody.
        /// </summary>
        /// <param name="impulse">The world impulse.</param>
        public void ApplyAngularImpulse(float impulse)
        {
            this.PhysicsBody.ApplyAngularImpulse(impulse);
        }

        /// <summary>
        /// Applies a torque.
        /// </summary>
        /// <param name="torque">The world torque.</param>
        public void ApplyTorque(float torque)
        {
            this.PhysicsBody.ApplyTorque(torque);
        }

        /// <summary>
        /// Resets the RgidBody position. Reset the velocity and angular velocity.
        /// </summary>
        /// <param name="position">The new position.</param>
        public void ResetPosition(Vector2 position)
        {
            // The position is converted to simulation units, and both velocities are cleared so
            // the body does not keep its old motion.
            this.PhysicsBody.Position = Physic2DConvertUnits.ToSimUnits(position);
            this.PhysicsBody.LinearVelocity = Vector2.Zero;
            this.PhysicsBody.AngularVelocity = 0;
        }

        /// <inheritdoc />
        /// <inheritdoc cref="System.IDisposable" />
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        internal override void ActiveNotification(bool active)
        {
            base.ActiveNotification(active);
            // Stored so a body created later starts with the same enabled state.
            this.activeNotification = active;

            if (this.PhysicsBody != null)
            {
                this.PhysicsBody.Enabled = active;
            }
        }
    }
}
