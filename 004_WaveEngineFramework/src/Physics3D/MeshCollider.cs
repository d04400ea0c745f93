using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics3D
{
    /// <summary>
    ///     A mesh collider 3D.
    /// </summary>
    public sealed class MeshCollider : Collider3D
    {
        /// <summary>
        /// Shared counter giving each mesh collider a distinct base name.
        /// </summary>
        private static int instances;

        private bool boundingInitialized;
        private BoundingOrientedBox boundingBox;

        private Color lineColor;
        private Color boundingBoxLineColor;

        private bool scaleDirty;
        private bool positionDirty;
        private Quaternion internalQuaternion;
        private Vector3 internalPosition;
        private Vector3 internalScale;

        /// <summary>
        /// Gets or sets the color of line for debuging.
        /// </summary>
        /// <value>The color of the line.</value>
        public Color DebugLineColor
        {
            get
            {
                return this.lineColor;
            }

            set
            {
                this.lineColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the bounding box line for debuging.
        /// </summary>
        /// <value>The color of the line.</value>
        public Color DebugBoundingBoxLineColor
        {
            get
            {
                return this.boundingBoxLineColor;
            }

            set
            {
                this.boundingBoxLineColor = value;
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MeshCollider" /> class.
        /// </summary>
        public MeshCollider()
            : base("MeshCollider" + instances++)
        {
            this.lineColor = Color.Red;
            this.boundingBoxLineColor = Color.Yellow;
            // Both start dirty so the first Update places and scales the box even if the transform
            // never changes.
            this.positionDirty = true;
            this.scaleDirty = true;
        }

        /// <summary>
        ///     Called when [initialize].
        /// </summary>
        protected override void Initialize()
        {
            // The box is first built from the model's axis-aligned bounds; Update later moves,
            // scales and rotates it.
            this.boundingBox = BoundingOrientedBox.CreateFromBoundingBox(this.Model.BoundingBox);
        }

        /// <summary>
        ///     Check whether this collider is containded fully or partially in the specified camera
        /// </summary>
        /// <param name="camera">Camera where check if contain the collider</param>
        /// <returns>Return true if the collider intersects the camera's frustum.</returns>
        public override bool ContainIn(Camera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("Camera cannot be null.");
            }

            // Any overlap between the box and the camera frustum counts; only Disjoint returns
            // false.
            return this.boundingBox.Contains(camera.BoundingFrustum) != ContainmentType.Disjoint;
        }

        /// <summary>
        ///     Draws the collider lines.
        /// </summary>
        /// <param name="lineBatch">Line Batch used for draw debug lines.</param>
        public override void DrawDebugLines(LineBatch3D lineBatch)
        {
            var vertices = this.Model.GetVertices();
            var indices = this.Model.GetIndices();
            // Indices are read as triangle lists, three per face; each vertex is moved to world
            // space before drawing.
            for (long i = 0; i < indices.Length; i += 3)
            {
                Vector3 vertexA = Vector3.Transform(vertices[indices[i]], this.Transform3D.LocalWorld);
                Vector3 vertexB = Vector3.Transform(vertices[indices[i + 1]], this.Transform3D.LocalWorld);
                Vector3 vertexC = Vector3.Transform(vertices[indices[i + 2]], this.Transform3D.LocalWorld);
                lineBatch.DrawTriangle(ref vertexA, ref vertexB, ref vertexC, ref this.lineColor);
            }

            lineBatch.DrawBoundingOrientedBox(ref this.boundingBox, ref this.boundingBoxLineColor);
        }

        /// <summary>
        ///     Creates the PhysicsBodyInternal.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <returns>The body's physic.</returns>
        protected internal override PhysicsBody3D CreatePhysicObject(Simulation3D simulation)
        {
            // Makes sure InitialBoundingBox exists before the body is created.
            this.BoundingBoxInitialize();

            Vector3[] vertices = this.Model.GetVertices();
            var indices = this.Model.GetIndices();

            Vector3[] worldVertices = new Vector3[vertices.Length];
            // Vertices are baked into world space with the current transform, so the body's mesh
            // reflects the transform at creation time.
            Vector3.Transform(vertices, ref this.Transform3D.LocalWorld, worldVertices);

            return simulation.CreateTriangleMesh(worldVertices, indices);
        }

        /// <summary>
        ///     Initialize Bounding Box.
        /// </summary>
        private void BoundingBoxInitialize()
        {
            // Rebuilt on first use or when the model reports refreshed bounds. Model is required
            // whenever the flag is unset.
            if (!this.boundingInitialized || (this.Model != null && this.Model.BoundingBoxRefreshed))
            {
                this.InitialBoundingBox = BoundingOrientedBox.CreateFromBoundingBox(this.Model.BoundingBox);
                this.boundingBox = this.InitialBoundingBox;
                this.boundingInitialized = true;
                this.positionDirty = true;
                this.scaleDirty = true;
                this.internalQuaternion = this.boundingBox.Orientation;
            }
        }

        /// <summary>
        ///     Update the collider properties according to the RigidBody
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            this.BoundingBoxInitialize();

            if (this.positionDirty || (this.internalPosition != this.Transform3D.Position) || (this.internalScale != this.Transform3D.Scale) || (this.internalQuaternion != this.Transform3D.Orientation))
            {
                this.positionDirty = false;
                this.internalPosition = this.Transform3D.Position;
                // The box center follows the world transform of the initial local center.
                this.boundingBox.Center = Vector3.Transform(this.InitialBoundingBox.Center, this.Transform3D.LocalWorld);
            }

            if (this.scaleDirty || (this.internalScale != this.Transform3D.Scale))
            {
                this.scaleDirty = false;
                this.internalScale = this.Transform3D.Scale;
                // Scales the initial extents per axis, so repeated updates never compound the
                // scale.
                this.boundingBox.HalfExtent = this.InitialBoundingBox.HalfExtent * this.Transform3D.Scale;
            }

            if (this.internalQuaternion != this.Transform3D.Orientation)
            {
                this.internalQuaternion = this.Transform3D.Orientation;
                this.boundingBox.Orientation = this.Transform3D.Orientation;
            }
        }

        /// <summary>
        ///     Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            // Forces the bounding box to be rebuilt from the model on the next update or body
            // creation.
            this.boundingInitialized = false;
            base.ResolveDependencies();
        }
    }
}
