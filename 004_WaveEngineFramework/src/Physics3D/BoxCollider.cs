/*
 * Keeps an oriented bounding box and a bounding sphere in step with the entity's Transform3D,
 * starting from the model's bounding box, and builds the matching box body for the 3D simulation.
 * BoundingBoxInitialize rebuilds the untransformed data on first use or when the model refreshes
 * its box. Update then applies position, scale and orientation only when they changed, tracked by
 * cached copies and dirty flags. The box serves intersection tests and debug lines, the sphere
 * serves camera checks, and CreatePhysicObject sizes and places the simulation box from the same
 * data.
 */
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics3D
{
    public sealed class BoxCollider : Collider3D
    {
        private static int instances = 0;

        internal BoundingOrientedBox BoundingBox;

        internal BoundingSphere BoundingSphere;

        private Vector3 center;
        private Vector3 size;
        /// <summary>
        /// Half extent of the model's box before transform scale or Size are applied; set in
        /// BoundingBoxInitialize.
        /// </summary>
        private Vector3 halfExtent;
        private Color lineColor;

        /// <summary>
        /// False until BoundingBoxInitialize runs, and cleared again by ResolveDependencies to
        /// force a rebuild.
        /// </summary>
        private bool boundingInitialized;

        private Quaternion internalQuaternion;
        private Vector3 internalPosition;
        private bool positionDirty;
        private Vector3 internalScale;
        private bool scaleDirty;
        private Vector3 localCenter;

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

        public Vector3 Center
        {
            get
            {
                return this.center;
            }
        }

        public Vector3 Size
        {
            get
            {
                return this.size;
            }

            // Marks scale dirty so the next Update recomputes the box half extent and sphere
            // radius with the new size.
            set
            {
                this.scaleDirty = true;
                this.size = value;
            }
        }

        public BoxCollider()
            : base("BoxCollider" + instances++)
        {
            this.size = new Vector3(1f, 1f, 1f);
            this.lineColor = Color.Red;
            this.positionDirty = true;
            this.scaleDirty = true;
            this.center = Vector3.Zero;
        }

        public override void DrawDebugLines(LineBatch3D lineBatch)
        {
            if (lineBatch == null)
            {
                throw new System.ArgumentNullException("lineBatch cannot be null.");
            }

            lineBatch.DrawBoundingOrientedBox(ref this.BoundingBox, ref this.lineColor);
        }

        public override bool ContainIn(WaveEngine.Framework.Graphics.Camera camera)
        {
            if (camera == null)
            {
                throw new System.ArgumentNullException("Camera cannot be null.");
            }

            var containmentType = default(ContainmentType);
            // Returns visible unless the sphere lies fully outside the frustum; partial overlap
            // counts as contained.
            camera.BoundingFrustum.Contains(ref this.BoundingSphere, ref containmentType);
            return containmentType != ContainmentType.Disjoint;
        }

        public bool Intersects(ref BoundingFrustum boundingFrustum)
        {
            return this.BoundingBox.Intersects(boundingFrustum);
        }

        public bool Intersects(ref BoundingOrientedBox boundingOrientedBox)
        {
            return this.BoundingBox.Intersects(ref boundingOrientedBox);
        }

        public bool Intersects(ref BoundingSphere boundingSphere)
        {
            return this.BoundingBox.Intersects(ref boundingSphere);
        }

        public bool Intersects(ref BoundingBox boundingBox)
        {
            return this.BoundingBox.Intersects(ref boundingBox);
        }

        public PlaneIntersectionType Intersects(ref Plane plane)
        {
            return this.BoundingBox.Intersects(ref plane);
        }

        public float? Intersects(ref Ray ray)
        {
            return this.BoundingBox.Intersects(ref ray);
        }

        /// <inheritdoc />
        protected override void Update(System.TimeSpan gameTime)
        {
            // Runs first because a rebuild resets the box and sets both dirty flags that the
            // checks below rely on.
            this.BoundingBoxInitialize();

            // A change of position, scale or orientation moves the center, because the model box
            // center is transformed by the full LocalWorld matrix.
            if (this.positionDirty || this.internalPosition != this.Transform3D.Position || this.internalScale != this.Transform3D.Scale || this.internalQuaternion != this.Transform3D.Orientation)
            {
                this.positionDirty = false;
                this.internalPosition = this.Transform3D.Position;

                Vector3.Transform(ref this.InitialBoundingBox.Center, ref this.Transform3D.LocalWorld, out this.localCenter);
                this.BoundingBox.Center = this.center + this.localCenter;
                this.BoundingSphere.Center = this.localCenter;
            }

            if (this.scaleDirty || this.internalScale != this.Transform3D.Scale)
            {
                this.scaleDirty = false;
                this.internalScale = this.Transform3D.Scale;

                // Componentwise product: a model half extent of (0.5,0.5,0.5), scale (2,2,2) and
                // Size (1,2,1) give a half extent of (1,2,1).
                this.BoundingBox.HalfExtent = this.halfExtent * this.Transform3D.Scale * this.size;

                var maxHalfExtent = MathHelper.Max(ref this.BoundingBox.HalfExtent);
                // The radius is twice the largest half extent, so (1,2,1) gives 4.
                this.BoundingSphere.Radius = maxHalfExtent * 2;
            }

            if (this.internalQuaternion != this.Transform3D.Orientation)
            {
                this.internalQuaternion = this.Transform3D.Orientation;
                this.BoundingBox.Orientation = this.Transform3D.Orientation;
            }
        }

        /// <inheritdoc />
        protected internal override void ResolveDependencies()
        {
            this.boundingInitialized = false;

            base.ResolveDependencies();
        }

        /// <inheritdoc />
        protected override void Initialize()
        {
            // Set user initial bounding box
            this.BoundingBox = BoundingOrientedBox.CreateFromBoundingBox(this.Model.BoundingBox);
        }

        private void BoundingBoxInitialize()
        {
            // Initialize the BoundingBox. Only when its neccesary.
            if (!this.boundingInitialized || (this.Model != null && this.Model.BoundingBoxRefreshed))
            {
                this.InitialBoundingBox = BoundingOrientedBox.CreateFromBoundingBox(this.Model.BoundingBox);
                this.BoundingBox = this.InitialBoundingBox;
                this.localCenter = this.BoundingBox.Center;
                this.halfExtent = this.BoundingBox.HalfExtent;

                float sphereRadius = MathHelper.Max(ref this.InitialBoundingBox.HalfExtent) * 2;
                this.BoundingSphere = new BoundingSphere(this.localCenter, sphereRadius);

                this.boundingInitialized = true;
                // Forces the next Update to reapply position and scale to the freshly reset box.
                this.positionDirty = true;
                this.scaleDirty = true;
                // Taking the box's own orientation means the orientation block in Update fires
                // only if the transform's orientation differs from it.
                this.internalQuaternion = this.BoundingBox.Orientation;
            }
        }

        /// <inheritdoc />
        protected internal override PhysicsBody3D CreatePhysicObject(Simulation3D simulation)
        {
            this.BoundingBoxInitialize();
            
            // Full edge lengths are 2 × model half extent × transform scale × Size on each axis,
            // for example 0.5 × 2 × 2 × 1 = 2.
            var sizeOfBox = new Vector3(this.halfExtent.X * 2 * this.Transform3D.Scale.X * this.size.X, this.halfExtent.Y * 2 * this.Transform3D.Scale.Y * this.size.Y, this.halfExtent.Z * 2 * this.Transform3D.Scale.Z * this.size.Z);
            
            // The model box center is scaled here, and the orientation is passed separately to
            // CreateBox.
            Vector3.Transform(ref this.InitialBoundingBox.Center, ref this.Transform3D.ScaleMatrix, out this.localCenter);
            // World position is Center plus transform position plus that scaled offset, so
            // position (0,1,0) with model center (0,0.5,0) at scale 2 gives (0,2,0).
            var position = new Vector3(this.center.X + this.Transform3D.Position.X + this.localCenter.X, this.center.Y + this.Transform3D.Position.Y + this.localCenter.Y, this.center.Z + this.Transform3D.Position.Z + this.localCenter.Z);

            return simulation.CreateBox(position, this.Transform3D.Orientation, sizeOfBox);
        }
    }
}
