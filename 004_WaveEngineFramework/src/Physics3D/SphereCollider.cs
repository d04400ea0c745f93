namespace WaveEngine.Framework.Physics3D
{
    using System;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Physics;

    /// <summary>
    /// Sphere Collider.
    /// </summary>
    public sealed class SphereCollider : Collider3D
    {        
        /// <summary>
        /// The static instances.
        /// </summary>
        private static int instances = 0;

        /// <summary>
        /// The bounding sphere.
        /// </summary>
        internal BoundingSphere BoundingSphere;

        /// <summary>
        /// The line color, only used for the debug draw.
        /// </summary>                                                    
        private Color lineColor;

        /// <summary>
        /// The center of the bounding sphere.
        /// </summary>
        private Vector3 center;

        /// <summary>
        /// Indicate if the bounding box is already initialized.
        /// </summary>
        /// <remarks>
        /// This flag is required since some objets needs 2 frames to initialize the bounding box.
        /// </remarks>
        private bool boundingInitialized;

        /// <summary>
        /// The radius
        /// </summary>
        private float radius;

        /// <summary>
        /// The original radius
        /// </summary>
        private float originalRadius;

        /// <summary>
        /// The internal position
        /// </summary>
        private Vector3 internalPosition;

        /// <summary>
        /// The position dirty
        /// </summary>
        private bool positionDirty;

        /// <summary>
        /// The internal scale
        /// </summary>
        private Vector3 internalScale;

        /// <summary>
        /// The scale dirty
        /// </summary>
        private bool scaleDirty;

        /// <summary>
        /// The transformed center of the initial bounding box.
        /// </summary>
        private Vector3 localCenter;

        /// <summary>
        /// Gets or sets the line color, only used for the debug draw.
        /// </summary>
        public Color LineColor
        {
            // The setter exists so the colour can be changed; DrawDebugLines passes this field by
            // ref.
            get { return this.lineColor; }
            set { this.lineColor = value; }
        }

        /// <summary>
        /// Gets the center of the bounding sphere.
        /// </summary>
        public Vector3 Center
        {
            get { return this.center; }
        }

        /// <summary>
        /// Gets or sets the radius of the bounding sphere.
        /// </summary>
        public float Radius
        {
            get { return this.radius; }
            
            // Setting the radius marks the scale as dirty so the next Update recomputes the
            // bounding sphere.
            set 
            {
                this.scaleDirty = true;
                this.radius = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SphereCollider"/> class.
        /// </summary>
        public SphereCollider()
            : base("SphereCollider" + (instances++))
        {
            this.lineColor = Color.Green;
            this.center = Vector3.Zero;
            // The radius is a multiplier on the mesh-derived radius, not an absolute size, so 1
            // keeps the mesh size.
            this.radius = 1.0f;
        }

        /// <summary>
        /// Draw the current collider debug lines.
        /// </summary>
        /// <param name="lineBatch">The line batch.</param>
        /// <exception cref="System.ArgumentNullException">The lineBatch parameter cannot be null.</exception>
        public override void DrawDebugLines(LineBatch3D lineBatch)
        {
            if (lineBatch == null)
            {
                throw new ArgumentNullException("lineBatch cannot be null.");
            }

            // This draws the sphere as it was at the last Update, not the current transform.
            lineBatch.DrawBoundingSphere(ref this.BoundingSphere, ref this.lineColor);
        }

        /// <summary>
        /// Determines whether the composition of this instance and his owner is contains in the supplied Camera.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <returns>true if the composition of this instance and his owner intersects.</returns>
        /// <exception cref="System.ArgumentNullException">Camera cannot be null.</exception>
        public override bool ContainIn(Camera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("Camera cannot be null.");
            }

            ContainmentType intersect;
            // Partly inside counts as visible; only a fully disjoint sphere is culled.
            camera.BoundingFrustum.Contains(ref this.BoundingSphere, out intersect);

            return intersect != ContainmentType.Disjoint;
        }
        
        /// <summary>
        /// Determines whether the composition of this instance and the supplied BoundingFrustum are intersect.
        /// </summary>
        /// <param name="boundingFrustum">The bounding frustum.</param>
        /// <returns>true if the composition of this instance and the supplied BoundingFrustum intersects.</returns>
        public bool Intersects(ref BoundingFrustum boundingFrustum)
        {
            return this.BoundingSphere.Intersects(boundingFrustum);
        }

        /// <summary>
        /// Determines whether the composition of this instance and the supplied BoundingSphere are intersect.
        /// </summary>
        /// <param name="boundingSphere">The bounding sphere.</param>
        /// <returns>true if the composition of this instance and the supplied BoundingSphere intersects.</returns>        
        public bool Intersects(ref BoundingSphere boundingSphere)
        {
            bool intersect;
            this.BoundingSphere.Intersects(ref boundingSphere, out intersect);
            return intersect;
        }

        /// <summary>
        /// Determines whether the composition of this instance and the supplied BoundingBox are intersect.
        /// </summary>
        /// <param name="boundingBox">The bounding box.</param>
        /// <returns>true if the composition of this instance and the supplied BoundingBox intersects.</returns>
        public bool Intersects(ref BoundingBox boundingBox)
        {
            bool intersect;
            this.BoundingSphere.Intersects(ref boundingBox, out intersect);
            return intersect;
        }

        /// <summary>
        /// Determines whether the composition of this instance and the supplied Plane are intersect.
        /// </summary>
        /// <param name="plane">The plane.</param>
        /// <returns>The intersection type.</returns>
        public PlaneIntersectionType Intersects(ref Plane plane)
        {
            PlaneIntersectionType intersect;
            this.BoundingSphere.Intersects(ref plane, out intersect);
            return intersect;
        }

        /// <summary>
        /// Determines whether the composition of this instance and the supplied Ray are intersect.
        /// </summary>
        /// <param name="ray">The ray.</param>
        /// <returns>The distance to the intersection, or null if there is none.</returns>
        public float? Intersects(ref Ray ray)
        {
            float? intersect;
            this.BoundingSphere.Intersects(ref ray, out intersect);
            return intersect;
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            // Forcing reinitialization lets a re-attached collider rebuild its bounds from the
            // current model.
            this.boundingInitialized = false;
            base.ResolveDependencies();
        }

        /// <summary>
        /// Performs the update behavior tasks.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            // This runs every frame, but does work only when bounds are uninitialized or the
            // model's box was refreshed.
            this.BoundingSphereInitialize();

            // The change check compares position only; a rotation alone does not move the centre
            // until position or dirty changes.
            if (this.positionDirty || this.internalPosition != this.Transform3D.Position)
            {
                this.positionDirty = false;
                this.internalPosition = this.Transform3D.Position;                
                // The box centre is taken through the full local-world matrix, so rotation and
                // scale move the sphere centre.
                Vector3.Transform(ref this.InitialBoundingBox.Center, ref this.Transform3D.LocalWorld, out this.localCenter);
               
                this.BoundingSphere.Center = this.center + this.localCenter;
            }

            if (this.scaleDirty || this.internalScale != this.Transform3D.Scale)
            {
                this.scaleDirty = false;
                this.internalScale = this.Transform3D.Scale;

                // The largest scale axis is used so the sphere still encloses non-uniformly scaled
                // meshes. For example, scale (1, 3, 2) with original radius 0.5 and Radius 1 gives
                // 1.5.
                float maxScale = MathHelper.Max(ref this.Transform3D.Scale);
                this.BoundingSphere.Radius = this.originalRadius * maxScale * this.radius;
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {            
            this.BoundingSphere = new BoundingSphere();
        }

        /// <summary>
        /// Initialize the bounding sphere if is is not already initialized.
        /// </summary>
        private void BoundingSphereInitialize()
        {   
            // Update the bounding sphere if is ungent or if the mesh has changed,            
            if (!this.boundingInitialized || (this.Model != null && this.Model.BoundingBoxRefreshed))
            {
                // When the flag is false this assumes Model is not null, because only the second
                // part of the test checks it.
                this.InitialBoundingBox = BoundingOrientedBox.CreateFromBoundingBox(this.Model.BoundingBox);
                // The largest half-extent becomes the radius, which bounds the box's faces but not
                // its corners.
                this.originalRadius = MathHelper.Max(ref this.InitialBoundingBox.HalfExtent);

                this.boundingInitialized = true;
                // Both dirty flags are set so Update rebuilds the centre and the radius from the
                // new box.
                this.positionDirty = true;
                this.scaleDirty = true;
            }
        }

        /// <summary>
        /// Creates the phisics object.
        /// </summary>
        /// <param name="simulation">The simulation 3d.</param>
        /// <returns>the physics object.</returns>
        protected internal override PhysicsBody3D CreatePhysicObject(Simulation3D simulation)
        {
            // Bounds are ensured here because CreatePhysicObject can run before the first Update.
            this.BoundingSphereInitialize();

            // This is the same radius formula as Update, so the physics sphere matches the culling
            // sphere at creation.
            float maxScale = MathHelper.Max(ref this.Transform3D.Scale);
            float radius = this.originalRadius * maxScale * this.radius;
          
            // Here only the scale matrix is used for the centre offset, unlike Update, which uses
            // the full local-world matrix.
            Vector3.Transform(ref this.InitialBoundingBox.Center, ref this.Transform3D.ScaleMatrix, out this.localCenter);
            Vector3 sphereCenter = new Vector3(
                this.center.X + this.Transform3D.Position.X + this.localCenter.X,
                this.center.Y + this.Transform3D.Position.Y + this.localCenter.Y,
                this.center.Z + this.Transform3D.Position.Z + this.localCenter.Z);

            return simulation.CreateSphere(sphereCenter, radius);
        }        
    }
}
