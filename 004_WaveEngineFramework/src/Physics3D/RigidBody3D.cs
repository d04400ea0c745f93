namespace WaveEngine.Framework.Physics3D
{
    using System;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Physics;

    /// <summary>
    /// Rigid body 3D Component
    /// </summary>
    public sealed class RigidBody3D : Behavior, IDisposable
    {
        #region Delegates

        /// <summary>
        /// A delegate type used to notify that there is a new collision.
        /// </summary>        
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The collision event data.</param>
        public delegate void Physic3DCollisionEventHandler(object sender, Physic3DCollisionEventArgs args);

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the friction of the body when it’s not performing a cycle motion.
        /// </summary>
        /// <value>
        /// The static friction of the physics body.
        /// </value>
        public float StaticFriction
        {
            get
            {
                return this.staticFriction;
            }

            set
            {
                this.staticFriction = value;
                // Until Initialize creates PhysicsBody, only the cached value changes.
                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.StaticFriction = this.staticFriction;
                }
            }
        }

        /// <summary>
        /// Gets or sets the friction of the body when it’s performing a cycle motion.
        /// </summary>
        /// <value>
        /// The kinetic friction of the physics body.
        /// </value>
        public float KineticFriction
        {
            get
            {
                return this.kineticFriction;
            }

            set
            {
                this.kineticFriction = value;
                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.KineticFriction = this.kineticFriction;
                }
            }
        }

        /// <summary>
        /// Gets or sets the coefficient of restitution. When two bodies collide this coefficient controls how much energy is lost. A value of 1.0 results in no energy loss. A value of 0.0 results in perfect energy loss.
        /// </summary>
        /// <value>
        /// The coefficient of restitution.
        /// </value>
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
        /// Gets or sets the mass in Kg.
        /// </summary>
        /// <value>
        /// The mass in Kg.
        /// </value>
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
        /// Gets or sets a value indicating whether the body is kinematic.
        /// Kinematic bodies are infinite mass bodies that are controlled from code where user's code sets position and orientation directly into the body, instead of the physics engine.
        /// This type of body can be moved and rotated, but cannot be affected by forces and other constraints.
        /// Also, this kind of body doesn't collides with other bodies such as static and dynamic bodies. 
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is kinematic; otherwise, <c>false</c>.
        /// </value>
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
                    this.PhysicsBody.IsKinectic = this.isKinematic;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [continuous contact].
        /// Enable or disable continuous-collision-detection bodies.
        /// This mode is useful when bodies moving at high speed can have problems with other bodies, for example a bullet.
        /// </summary>
        /// <value>
        /// <c>true</c> if [continuous contact]; otherwise, <c>false</c>.
        /// </value>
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
        /// Gets or sets the rotation.
        /// </summary>
        /// <value>
        /// The rotation to set.
        /// </value>
        public Vector3 Rotation
        {
            get
            {
                // When a physics body exists, its rotation wins and overwrites the cached value,
                // so a read after the simulation moves the body reflects the simulation.
                if (this.PhysicsBody != null)
                {
                    this.internalRotation = this.PhysicsBody.Rotation;
                }

                return this.internalRotation;
            }

            set
            {
                this.internalRotation = value;
                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.Rotation = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the linear velocity.
        /// </summary>
        /// <value>
        /// The linear velocity to set.
        /// </value>
        public Vector3 LinearVelocity
        {
            get
            {
                if (this.PhysicsBody != null)
                {
                    this.linearVelocity = this.PhysicsBody.LinearVelocity;
                }

                return this.linearVelocity;
            }

            set
            {
                this.linearVelocity = value;
                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.LinearVelocity = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the angular velocity.
        /// </summary>
        /// <value>
        /// The angular velocity to set.
        /// </value>
        public Vector3 AngularVelocity
        {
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
                    this.PhysicsBody.AngularVelocity = value;
                }
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Static counter shared by all rigid bodies; it is used only to give each instance a
        /// distinct component name, for example RigidBody3D0, RigidBody3D1.
        /// </summary>
        private static int instances = 0;
        private RigidBody3D.Physic3DCollisionEventHandler onPhysic3DCollision;
        private Physic3DCollisionGroup collisionGroup = Physic3DCollisionGroup.DefaultCollisionGroup;

        /// <summary>
        /// Gets or sets the collision group.
        /// </summary>
        /// <value>
        /// The internal collision group.
        /// </value>
        public Physic3DCollisionGroup CollisionGroup
        {
            get
            {
                return this.collisionGroup;
            }

            set
            {
                this.collisionGroup = value;

                if (this.PhysicsBody != null)
                {
                    this.PhysicsBody.SetCollisionGroup(this.collisionGroup.InternalGroup);
                }
            }
        }

        /// <summary>
        /// Used to notify any component of the entity. When a new collision has been produced, an event will be raised.
        /// </summary>
        public event Physic3DCollisionEventHandler OnPhysic3DCollision
        {
            add
            {
                // Lock-free add: the combined delegate is written only if onPhysic3DCollision is still
                // the value it was built from, and otherwise the loop retries with the newer value.
                Physic3DCollisionEventHandler handler = this.onPhysic3DCollision;
                Physic3DCollisionEventHandler oldEvent;
                do
                {
                    oldEvent = handler;
                    Physic3DCollisionEventHandler newEvent = (Physic3DCollisionEventHandler)Delegate.Combine(oldEvent, value);
                    handler = System.Threading.Interlocked.CompareExchange<Physic3DCollisionEventHandler>(ref this.onPhysic3DCollision, newEvent, oldEvent);
                }
                while (handler != oldEvent);
            }

            remove
            {
                // Same compare-and-swap retry as add, so concurrent removals cannot lose one
                // another.
                Physic3DCollisionEventHandler handler = this.onPhysic3DCollision;
                Physic3DCollisionEventHandler oldEvent;
                do
                {
                    oldEvent = handler;
                    Physic3DCollisionEventHandler newEvent = (Physic3DCollisionEventHandler)Delegate.Remove(oldEvent, value);
                    handler = System.Threading.Interlocked.CompareExchange<Physic3DCollisionEventHandler>(ref this.onPhysic3DCollision, newEvent, oldEvent);
                }
                while (handler != oldEvent);
            }
        }

        /// <summary>
        /// The 3D Transform
        /// </summary>
        [RequiredComponent]
        public Transform3D Transform3D;

        /// <summary>
        /// The rigid body collider
        /// </summary>
        [RequiredComponent(false)]
        public Collider3D MeshCollider;

        /// <summary>
        /// The underlying physics body
        /// </summary>
        internal PhysicsBody3D PhysicsBody;

        /// <summary>
        /// Mass in kg.
        /// </summary>
        private float mass;

        /// <summary>
        /// Is kinematic.
        /// </summary>
        private bool isKinematic;

        /// <summary>
        /// Friction value when it's not performing a cycle motion
        /// </summary>
        private float staticFriction;

        /// <summary>
        /// Friction value when it's performing a cycle motion
        /// </summary>
        private float kineticFriction;

        /// <summary>
        /// Coefficient of restitution
        /// </summary>
        private float restitution;

        /// <summary>
        /// Linear velocity
        /// </summary>
        private Vector3 linearVelocity;

        /// <summary>
        /// Angular velocity
        /// </summary>
        private Vector3 angularVelocity;

        /// <summary>
        /// Continuous contact 
        /// </summary> 
        private bool enableContinuousContact;

        /// <summary>
        /// True if this instance is Disposed, otherwise false.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The offset from Transform3D.Position to PhysicsBody.Position.
        /// </summary>
        private Vector3 offset;
        private Vector3 internalRotation;
        private Matrix physicsOrientationMatrix;
        private Matrix offsetMatrix;
        #endregion

        #region Public Methods

        /// <summary>
        /// Applies the linear impulse.
        /// </summary>
        /// <param name="impulse">The impulse to apply.</param>
        public void ApplyLinearImpulse(Vector3 impulse)
        {
            // Throws if called before Initialize, because PhysicsBody is still null.
            this.PhysicsBody.ApplyLinearImpulse(ref impulse);
        }

        /// <summary>
        /// Resets the position.
        /// </summary>
        /// <param name="position">The position to set.</param>
        public void ResetPosition(Vector3 position)
        {
            // Velocities are zeroed together with the position so the body restarts at rest and
            // does not keep its previous motion.
            this.PhysicsBody.Position = position;
            this.PhysicsBody.LinearVelocity = Vector3.Zero;
            this.PhysicsBody.AngularVelocity = Vector3.Zero;
        }
        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RigidBody3D"/> class.
        /// </summary>
        public RigidBody3D()
            : base("RigidBody3D" + (instances++), FamilyType.Physics)
        {
            // Defaults: 1 kg, dynamic, no bounce, static friction 0.6 and kinetic friction 0.3.
            this.mass = 1.0f;
            this.isKinematic = false;
            this.restitution = 0.0f;
            this.staticFriction = 0.6f;
            this.kineticFriction = 0.3f;
            this.enableContinuousContact = false;

            this.Transform3D = null;
            this.MeshCollider = null;

            this.internalRotation = Vector3.Zero;
            this.linearVelocity = new Vector3();
            this.angularVelocity = new Vector3();            

            this.physicsOrientationMatrix = Matrix.Identity;            
            this.offset = Vector3.Zero;
            // Only M41 to M43 of offsetMatrix are ever written, so it stays a pure translation matrix.
            this.offsetMatrix = Matrix.Identity;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="RigidBody3D"/> class.
        /// </summary>
        ~RigidBody3D()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Disposes the resources used by the rigid body.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Component's Life Cycle
        /// <summary>
        /// This method is called on each iteration of the Gameloop of the current
        /// screen, applying the transforms needed to the Transform3D Component.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            // Kinematic bodies are driven by the transform, so the transform is not overwritten
            // from the simulation here.
            if (!this.isKinematic)
            {
                // The physics body sits at the collider's bounding-box centre, so that centre,
                // scaled, is the offset between body and transform. For example, centre Y 0.5 with
                // scale Y 2 gives offset Y 1.
                this.offset.X = this.MeshCollider.InitialBoundingBox.Center.X * this.Transform3D.Scale.X;
                this.offset.Y = this.MeshCollider.InitialBoundingBox.Center.Y * this.Transform3D.Scale.Y;
                this.offset.Z = this.MeshCollider.InitialBoundingBox.Center.Z * this.Transform3D.Scale.Z;

                // offsetMatrix moves by the negative offset before rotating, which maps the body
                // centre back to the entity origin.
                this.offsetMatrix.M41 = -this.offset.X;
                this.offsetMatrix.M42 = -this.offset.Y;
                this.offsetMatrix.M43 = -this.offset.Z;
                
                // Orientation must be set before the matrix is built, because the matrix is
                // computed from the field that was just assigned.
                this.Transform3D.Orientation = this.PhysicsBody.Orientation;
                Matrix.CreateFromQuaternion(ref this.Transform3D.Orientation, out this.physicsOrientationMatrix);                

                Vector3 bodyPosition = this.PhysicsBody.Position;
                this.Transform3D.TranslationMatrix.M41 = bodyPosition.X;
                this.Transform3D.TranslationMatrix.M42 = bodyPosition.Y;
                this.Transform3D.TranslationMatrix.M43 = bodyPosition.Z;
                
                // The product is translate(-offset) times rotation; row-vector matrices apply the
                // offset removal first.
                Matrix.Multiply(ref this.offsetMatrix, ref this.physicsOrientationMatrix, out this.Transform3D.QuaternionMatrix);                
                // Writing the matrices directly bypasses the transform setters, so this flag is
                // what forces the world matrix to be rebuilt.
                this.Transform3D.LocalWorldTransformChanged = true;
            }
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Requires MeshCollider, which is an inexact-type required component, so any
            // Collider3D subclass supplies the shape.
            this.PhysicsBody = this.MeshCollider.CreatePhysicObject(this.Owner.Scene.PhysicsManager.Simulation3D);
            this.PhysicsBody.Mass = this.mass;
            this.PhysicsBody.IsKinectic = this.isKinematic;
            this.PhysicsBody.Restitution = this.restitution;
            this.PhysicsBody.StaticFriction = this.staticFriction;
            this.PhysicsBody.KineticFriction = this.kineticFriction;
            this.PhysicsBody.EnableContinousContact = this.enableContinuousContact;
            this.PhysicsBody.LinearVelocity = this.linearVelocity;
            this.PhysicsBody.AngularVelocity = this.angularVelocity;
            // UserData points back here so the collision handler can map engine bodies to
            // RigidBody3D.
            this.PhysicsBody.UserData = this;
            
            // Rotation
            if (this.internalRotation != Vector3.Zero)
            {
                this.PhysicsBody.Rotation = this.internalRotation;
            }
            else
            {
                this.PhysicsBody.Rotation = this.Transform3D.Rotation;
            }

            this.PhysicsBody.SetCollisionGroup(this.collisionGroup.InternalGroup);

            // Unsubscribing first keeps the handler registered only once if Initialize runs again
            // on the same body.
            this.PhysicsBody.OnCollision -= new PhysicsBody3D.Collision3DEventHandler(this.PhysicsBody_OnCollision);
            this.PhysicsBody.OnCollision += new PhysicsBody3D.Collision3DEventHandler(this.PhysicsBody_OnCollision);
        }

        /// <summary>
        /// The event handler for the PhysicBody's collisions.
        /// </summary>
        /// <param name="args">The event's data.</param>
        private void PhysicsBody_OnCollision(Collision3DEventArgs args)
        {
            // Event args are allocated only when someone is subscribed.
            if (this.onPhysic3DCollision != null)
            {
                Physic3DCollisionEventArgs eventArgs = new Physic3DCollisionEventArgs()
                {
                    Normal = args.Normal,
                    Position = args.Position,
                    Body3DA = (RigidBody3D)args.Body3DA.UserData,
                    Body3DB = (RigidBody3D)args.Body3DB.UserData
                };

                this.onPhysic3DCollision(this, eventArgs);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Disposes the resources used by the rigid body.
        /// </summary>        
        /// <param name="disposing">Specifies whether the method must disposes or releases managed resources.</param>        
        private void Dispose(bool disposing)
        {
            // Only the first call releases anything; later calls just set the flag again.
            if (!this.disposed)
            {
                // The finalizer path skips all of this, because the physics body and the scene are
                // managed objects that may already be gone.
                if (disposing && this.PhysicsBody != null)
                {
                    this.PhysicsBody.OnCollision -= new PhysicsBody3D.Collision3DEventHandler(this.PhysicsBody_OnCollision);

                    // If the rigid body has been removed from the entity the Owner will be null.
                    if (this.Owner != null)
                    {
                        this.Owner.Scene.PhysicsManager.Simulation3D.RemoveRigidBody(this.PhysicsBody);
                    }
                }                
            }

            this.disposed = true;
        }
        #endregion
    }
}
