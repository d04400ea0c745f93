/*
 * Lazily builds and steps a 2D and a 3D physics simulation, and runs the behaviors tied to each of
 * them. Gravity and iteration settings are stored in fields and reach a simulation in one of two
 * ways: the Create methods copy them when its world is built, or a property setter forwards them
 * once the matching init flag is true. A world is built the first time AddBehavior receives a body
 * of that kind, or the first time AddStaticMesh runs for 3D. Update steps each built simulation
 * and then calls BaseUpdate on that simulation's behaviors. Dispose destroys both worlds and
 * clears both behavior lists.
 */
using System;
using System.Collections.Generic;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Physics2D;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Managers
{
    /// <summary>
    /// Physics manager
    /// </summary>
    public class PhysicsManager : Common.Manager, IDisposable
    {
        #region Fields

        /// <summary>
        /// The object is created in the constructor, but its world exists only after
        /// Create3DPhysicsWorld runs. It is internal so framework components can use it directly.
        /// </summary>
        internal Simulation3D Simulation3D;
        /// <summary>
        /// Joints such as AngleJoint2D use this to create their physics joint and to remove it
        /// again.
        /// </summary>
        internal Simulation2D Simulation2D;
        protected List<MeshCollider> staticMeshes;
        /// <summary>
        /// Holds every added behavior that is not a RigidBody2D. Update runs these after each 3D
        /// simulation step.
        /// </summary>
        protected List<Behavior> updatables3D;
        protected List<Behavior> updatables2D;

        /// <summary>
        /// Gates every write to a simulation. It is set to true only by the Create methods and is
        /// never set back to false.
        /// </summary>
        private bool is3DPhysicsInitialize;
        private bool is2DPhysicsInitialize;

        /// <summary>
        /// Cached so a value set before the world exists is applied when Create3DPhysicsWorld runs.
        /// </summary>
        private Vector3 gravity3D;
        private Vector2 gravity2D;

        private bool disposed;

        /// <summary>
        /// Like the gravity fields, these iteration counts are held here until the matching world
        /// is created.
        /// </summary>
        private int physics3DIterationsLimit;

        private int physic2DVelocityIterations;
        private int physic2DPositionIterations;
        private int physic2DTOIVelocityIterations;
        private int physic2DTOIPositionIterations;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the simulation gravity in 2D.
        /// </summary>
        /// <value>The gravity.</value>
        public Vector2 Gravity2D
        {
            get
            {
                return this.gravity2D;
            }
            set
            {
                this.gravity2D = value;
                // Before the 2D world exists, this only stores the value; Create2DPhysicsWorld
                // copies it over later.
                if (this.is2DPhysicsInitialize)
                {
                    this.Simulation2D.Gravity = this.gravity2D;
                }
            }
        }

        /// <summary>
        /// Gets the simulation gravity in 3D.
        /// </summary>
        /// <value>The gravity.</value>
        public Vector3 Gravity3D
        {
            get
            {
                return this.gravity3D;
            }
            set
            {
                this.gravity3D = value;
                if (this.is3DPhysicsInitialize)
                {
                    this.Simulation3D.Gravity = this.gravity3D;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Physics3D Iterations Limit.
        /// </summary>
        /// <value>
        /// The Physics3D iterations limit.
        /// </value>
        public int Physics3DIterationsLimit
        {
            // This property has a setter only, so the current limit cannot be read back through
            // it.
            set
            {
                this.physics3DIterationsLimit = value;
                if (this.is3DPhysicsInitialize)
                {
                    this.Simulation3D.IterationLimit = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Physics2D Position Iterations Limit.
        /// </summary>
        /// <value>
        /// The Physics2D Position iterations limit.
        /// </value>
        public int Physics2DPositionIterations
        {
            set
            {
                this.physic2DPositionIterations = value;
                if (this.is2DPhysicsInitialize)
                {
                    this.Simulation2D.PositionIterations = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Physics2DTOIPositionIterations.
        /// </summary>
        /// <value>
        /// The Physics2DTOIPosition iterations limit.
        /// </value>
        public int Physics2DTOIPositionIterations
        {
            set
            {
                this.physic2DTOIPositionIterations = value;
                if (this.is2DPhysicsInitialize)
                {
                    this.Simulation2D.TOIPositionIterations = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Physics2DVelocityIterations.
        /// </summary>
        /// <value>
        /// The Physics2DVelocity iterations limit.
        /// </value>
        public int Physics2DVelocityIterations
        {
            set
            {
                this.physic2DVelocityIterations = value;
                if (this.is2DPhysicsInitialize)
                {
                    this.Simulation2D.VelocityIterations = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Physics2DTOIVelocityIterations.
        /// </summary>
        /// <value>
        /// The Physics2DTOIVelocity iterations limit.
        /// </value>
        public int Physics2DTOIVelocityIterations
        {
            set
            {
                this.physic2DTOIVelocityIterations = value;
                if (this.is2DPhysicsInitialize)
                {
                    this.Simulation2D.TOIVelocityIterations = value;
                }
            }
        }

        /// <summary>
        /// Gets the Simulation2D status.
        /// </summary>
        /// <value>
        /// The Simulation2D status.
        /// </value>
        public Simulation2DStatusEnum Simulation2DStatus
        {
            get
            {
                // The constructor always creates Simulation2D, so NonInitialized is reached here
                // only if the field has been set to null since.
                if (this.Simulation2D == null)
                {
                    return Simulation2DStatusEnum.NonInitialized;
                }
                else
                {
                    return this.Simulation2D.Status;
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PhysicsManager" /> class.
        /// </summary>
        public PhysicsManager()
        {
            // Both flags start false, so the property setters below only fill the cached fields
            // and never touch a simulation.
            this.is3DPhysicsInitialize = false;
            this.is2DPhysicsInitialize = false;

            this.Simulation3D = new Simulation3D();
            this.Simulation2D = new Simulation2D();

            this.updatables3D = new List<Behavior>();
            this.updatables2D = new List<Behavior>();

            this.staticMeshes = new List<MeshCollider>();

            // The 3D default pulls along negative Y at 40, while the 2D default uses positive Y at
            // 9.80.
            this.gravity3D = new Vector3(0, -40, 0);
            this.gravity2D = new Vector2(0, 9.80f);

            // These assignments go through the properties, not the fields. While the flags are
            // false, that only stores 10, 3, 8, 20 and 8 in the cached fields.
            this.Physics3DIterationsLimit = 10;

            this.Physics2DPositionIterations = 3;
            this.Physics2DVelocityIterations = 8;
            this.Physics2DTOIPositionIterations = 20;
            this.Physics2DTOIVelocityIterations = 8;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Adds the behavior
        /// </summary>
        /// <param name="behavior"></param>
        public void AddBehavior(Behavior behavior)
        {
            if (behavior == null)
            {
                throw new ArgumentNullException("Behavior cannot be null.");
            }

            // Only RigidBody2D instances take the 2D path. Any other Behavior, including a
            // Collider2D, goes to the 3D list and can trigger creation of the 3D world.
            if (behavior is RigidBody2D)
            {
                // The first 2D body builds the world with the cached settings; later bodies reuse
                // it.
                if (!this.is2DPhysicsInitialize)
                {
                    this.Create2DPhysicsWorld();
                }

                // Adding the same behavior twice is not checked, so it would get BaseUpdate twice
                // per frame.
                this.updatables2D.Add(behavior);
            }
            else
            {
                if (!this.is3DPhysicsInitialize)
                {
                    this.Create3DPhysicsWorld();
                }

                this.updatables3D.Add(behavior);
            }
        }

        /// <summary>
        /// Removes the behavior
        /// </summary>
        /// <param name="behavior"></param>
        public void RemoveBehavior(Behavior behavior)
        {
            if (behavior == null)
            {
                throw new ArgumentNullException("Behavior cannot be null.");
            }

            if (behavior is RigidBody2D)
            {
                // List.Remove drops only the first match and does nothing if the behavior is
                // absent. The world is kept even when its list becomes empty.
                this.updatables2D.Remove(behavior);
            }
            else
            {
                this.updatables3D.Remove(behavior);
            }
        }

        /// <summary>
        /// Pauses the simulation2 d.
        /// </summary>
        public void PauseSimulation2D()
        {
            // The constructor always creates the simulation, so this check passes unless the field
            // has been set to null since. Pausing is allowed even before the 2D world is created.
            if (this.Simulation2D != null)
            {
                this.Simulation2D.Pause();
            }
        }

        /// <summary>
        /// Resumes the simulation2 d.
        /// </summary>
        public void ResumeSimulation2D()
        {
            if (this.Simulation2D != null)
            {
                this.Simulation2D.Resume();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        internal void Update(TimeSpan gameTime)
        {
            // The 2D simulation is stepped before the 3D one. Each simulation steps before its
            // behaviors update, so the behaviors see the state after the step. The loops read
            // Count again on every pass.
            if (this.is2DPhysicsInitialize)
            {
                this.Simulation2D.Update(gameTime);
                for (int i = 0; i < this.updatables2D.Count; i++)
                {
                    this.updatables2D[i].BaseUpdate(gameTime);
                }
            }

            if (this.is3DPhysicsInitialize)
            {
                this.Simulation3D.Update(gameTime);
                for (int i = 0; i < this.updatables3D.Count; i++)
                {
                    this.updatables3D[i].BaseUpdate(gameTime);
                }
            }
        }

        /// <summary>
        /// The mesh goes straight into the 3D simulation and is not added to the staticMeshes list.
        /// A mesh added before any 3D body also creates the 3D world.
        /// </summary>
        internal void AddStaticMesh(Vector3[] vertices, int[] indices)
        {
            if (!this.is3DPhysicsInitialize)
            {
                this.Create3DPhysicsWorld();
            }
            this.Simulation3D.CreateTriangleMesh(vertices, indices);
        }

        #endregion

        #region Protected methods
        /// <summary>
        /// Initialize method. Called when inited.
        /// </summary>
        protected override void Initialize()
        {
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing after the first.
            if (!this.disposed)
            {
                // When disposing is false, only the flag is set and the worlds are left in place.
                if (disposing)
                {
                    // Free any other managed objects here.
                    this.Simulation2D.DestroyWorld();
                    // This runs on both simulations whatever the init flags say, and it runs
                    // before the behavior lists are cleared.
                    this.Simulation3D.DestroyWorld();
                    this.updatables2D.Clear();
                    this.updatables3D.Clear();
                }

                // Free any unmanaged objects here.
                this.disposed = true;
            }
        }
        #endregion

        #region Private Methods

        private void Create2DPhysicsWorld()
        {
            // The world must exist before its settings are assigned, so creation comes first. All
            // four iteration counts and the gravity are then copied from the cached fields.
            this.Simulation2D.CreatePhysicsWorld();
            this.Simulation2D.Gravity = this.gravity2D;
            this.Simulation2D.VelocityIterations = this.physic2DVelocityIterations;
            this.Simulation2D.PositionIterations = this.physic2DPositionIterations;
            this.Simulation2D.TOIVelocityIterations = this.physic2DTOIVelocityIterations;
            this.Simulation2D.TOIPositionIterations = this.physic2DTOIPositionIterations;

            // The flag is set last, so setters called before this point only update the cached
            // fields.
            this.is2DPhysicsInitialize = true;
        }

        private void Create3DPhysicsWorld()
        {
            // Like Create2DPhysicsWorld, this creates the world, applies the cached gravity and
            // the iteration limit, and only then marks 3D as ready.
            this.Simulation3D.CreatePhysicsWorld();
            this.Simulation3D.Gravity = this.gravity3D;
            this.Simulation3D.IterationLimit = this.physics3DIterationsLimit;

            this.is3DPhysicsInitialize = true;
        }
        #endregion
    }
}
