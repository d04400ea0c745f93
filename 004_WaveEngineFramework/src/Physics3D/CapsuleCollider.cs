using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics3D
{
    /// <summary>
    ///     A 3D capsule/pill collider.
    /// </summary>
    public sealed class CapsuleCollider : Collider3D
    {
        /// <summary>
        /// Shared across all capsule colliders; each constructor takes the next value to build a
        /// distinct base name such as "CapsuleCollider0", "CapsuleCollider1".
        /// </summary>
        private static int instances;

        private BoundingOrientedBox boxCollider;
        private Vector3 center;
        private Vector3 firstVertex = Vector3.Zero;
        private Vector3 halfExtent;
        private Color lineColor;
        private Matrix xRotation;
        private Vector3 upCircle;
        private Vector3 downCircle;
        private AxisDirection direction;
        private bool directionChanged;
        private float radius;
        private float length;
        private bool boundingInitialized;
        private Vector3 secondVertex = Vector3.Zero;
        private Matrix translationMatrix;
        private Vector3 currentTransformPosition;
        private Matrix rotationMatrix;
        private Vector3 transformVector = Vector3.Zero;
        /// <summary>
        /// Extra rotation that turns the Y-aligned capsule onto the chosen axis. It is rebuilt in
        /// Update only when directionChanged is set.
        /// </summary>
        private Matrix directionMatrix = Matrix.Identity;
        private BoundingFrustum bounding;
        private Quaternion internalQuaternion;
        private Vector3 internalPosition;
        private bool positionDirty;
        private Vector3 internalScale;
        private bool scaleDirty;
        private Vector3 localCenter;
        private Matrix drawMatrix;

        /// <summary>
        /// The orientation of the capsule.
        /// </summary>
        public enum AxisDirection
        {
            /// <summary>
            /// The capsule is oriented along the X Axis.
            /// </summary>
            XAxis,

            /// <summary>
            /// The capsule is oriented along the Y Axis.
            /// </summary>
            YAxis,

            /// <summary>
            /// The capsule is oriented along the Z Axis.
            /// </summary>
            ZAxis
        }

        /// <summary>
        /// Gets or sets the color of line for debuging.
        /// </summary>
        /// <value>The color of the line.</value>
        public Color LineColor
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
        /// Gets or sets the radius of the capsule
        /// </summary>
        /// <value>The radius.</value>
        public float Radius
        {
            get
            {
                return this.radius;
            }

            // Marking scale dirty makes the next Update recompute halfExtent, so a new radius
            // reaches the box collider.
            set
            {
                this.scaleDirty = true;
                this.radius = value;
            }
        }

        /// <summary>
        /// Gets or sets the length of the capsule
        /// </summary>
        /// <value>The length.</value>
        public float Length
        {
            get
            {
                return this.length;
            }

            // Marking scale dirty makes the next Update recompute halfExtent, so a new length
            // reaches the box collider.
            set
            {
                this.scaleDirty = true;
                this.length = value;
            }
        }

        /// <summary>
        /// Gets the center.
        /// </summary>
        /// <value>The center.</value>
        public Vector3 Center
        {
            get
            {
                return this.center;
            }
        }

        /// <summary>
        /// Gets or sets the direction of the capsule major axis.
        /// </summary>
        /// <value>The direction.</value>
        public AxisDirection Direction
        {
            get
            {
                return this.direction;
            }

            // Only a real change raises directionChanged, so assigning the same axis again does
            // not rebuild directionMatrix.
            set
            {
                if (this.direction != value)
                {
                    this.direction = value;
                    this.directionChanged = true;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CapsuleCollider" /> class.
        /// </summary>
        public CapsuleCollider()
            : base("CapsuleCollider" + instances++)
        {
            // Direction starts at YAxis (the enum default), so this assignment does not raise
            // directionChanged and directionMatrix keeps its Identity initial value.
            this.Direction = AxisDirection.YAxis;
            this.lineColor = Color.Purple;
            // Going through the property setters also marks scale dirty. BoundingBoxInitialize
            // later overwrites both values from the model's bounding box.
            this.Radius = 0.5f;
            this.Length = 1f;
            this.xRotation = Matrix.CreateRotationX(MathHelper.PiOver2);
            this.Direction = AxisDirection.YAxis;
            this.center = Vector3.Zero;
        }

        /// <summary>
        /// Check whether this collider is containded fully or partially in the specified camera
        /// </summary>
        /// <param name="camera">Camera where check if contain the collider</param>
        /// <returns>Return true if the collider intersects the camera's frustum.</returns>
        public override bool ContainIn(Camera camera)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera", "Camera cannot be null.");
            }

            // The camera's frustum is kept in a field; only its containment of the oriented box
            // matters to the result.
            this.bounding = camera.BoundingFrustum;

            // Any overlap, full or partial, counts as contained; only Disjoint returns false.
            return this.bounding.Contains(this.boxCollider.ConvertToFrustum()) != ContainmentType.Disjoint;
        }

        /// <summary>
        /// Check whether this collider is containded fully or partially in the BoundingFrustum
        /// </summary>
        /// <param name="boundingFrustum">BoundingFrustum where check if contain the collider</param>
        /// <returns>Return true if the collider intersects the BoundingFrustum.</returns>
        public bool Intersects(ref BoundingFrustum boundingFrustum)
        {
            return this.boxCollider.Intersects(boundingFrustum);
        }

        /// <summary>
        /// Check whether this BoundingOrientedBox intersect other BoundingOrientedBox
        /// </summary>
        /// <param name="boundingOrientedBox">boundingOrientedBox where check intersection</param>
        /// <returns>Return true if this BoundingOrientedBox intersects the BoundingOrientedBox.</returns>
        public bool Intersects(ref BoundingOrientedBox boundingOrientedBox)
        {
            return this.boxCollider.Intersects(ref boundingOrientedBox);
        }

        /// <summary>
        /// Check whether this BoundingOrientedBox intersects other BoundingSphere
        /// </summary>
        /// <param name="boundingSphere">boundingSphere where check intersection</param>
        /// <returns>Return true if this BoundingOrientedBox intersects the boundingSphere.</returns>
        public bool Intersects(ref BoundingSphere boundingSphere)
        {
            return this.boxCollider.Intersects(ref boundingSphere);
        }

        /// <summary>
        /// Check whether this BoundingOrientedBox intersects other BoundingBox
        /// </summary>
        /// <param name="boundingBox">BoundingBox where check intersection</param>
        /// <returns>Return true if this BoundingOrientedBox intersects the BoundingBox.</returns>
        public bool Intersects(ref BoundingBox boundingBox)
        {
            return this.boxCollider.Intersects(ref boundingBox);
        }

        /// <summary>
        /// Check whether this BoundingOrientedBox intersects other plane
        /// </summary>
        /// <param name="plane">plane where check intersection</param>
        /// <returns>Return the type of intersection.</returns>
        public PlaneIntersectionType Intersects(ref Plane plane)
        {
            return this.boxCollider.Intersects(ref plane);
        }

        /// <summary>
        /// Check whether this BoundingOrientedBox intersects other ray
        /// </summary>
        /// <param name="ray">ray where check intersection</param>
        /// <returns>Return nullable float value.</returns>
        public float? Intersects(ref Ray ray)
        {
            return this.boxCollider.Intersects(ref ray);
        }

        /// <summary>
        /// Draws the collider debug lines.
        /// </summary>
        /// <param name="lineBatch">Line Batch used for draw debug lines.</param>
        public override void DrawDebugLines(LineBatch3D lineBatch)
        {
            // The matrix for the two end circles: scale, then capsule rotation, then a quarter
            // turn about X so the circles lie across the axis, then translation to the box center.
            this.drawMatrix = this.Transform3D.LocalWorld;
            Matrix.CreateScale(ref this.Transform3D.Scale, out this.drawMatrix);
            Matrix.Multiply(ref this.drawMatrix, ref this.rotationMatrix, out this.drawMatrix);
            Matrix.Multiply(ref this.xRotation, ref this.drawMatrix, out this.drawMatrix);
            Matrix.CreateTranslation(ref this.boxCollider.Center, out this.translationMatrix);
            Matrix.Multiply(ref this.drawMatrix, ref this.translationMatrix, out this.drawMatrix);
            // Offsets below are built around the origin and moved into place by drawMatrix, so the
            // base position is zero.
            this.currentTransformPosition = Vector3.Zero;

            // Half the length of the straight section between the two hemispheres. For example,
            // length 3 and radius 0.5 give h = 1. It is clamped to 0 when the radius is large
            // enough that the caps meet.
            float h = (this.Length - (2 * this.Radius)) / 2;
            if (h < 0)
            {
                h = 0;
            }

            this.upCircle.X = this.currentTransformPosition.X;
            this.upCircle.Y = this.currentTransformPosition.Y;
            this.upCircle.Z = this.currentTransformPosition.Z + h;

            this.downCircle.X = this.currentTransformPosition.X;
            this.downCircle.Y = this.currentTransformPosition.Y;
            this.downCircle.Z = this.currentTransformPosition.Z - h;

            lineBatch.DrawCircle(ref this.upCircle, this.Radius, ref this.drawMatrix, ref this.lineColor);
            lineBatch.DrawCircle(ref this.downCircle, this.Radius, ref this.drawMatrix, ref this.lineColor);

            // Rebuild drawMatrix without the X quarter turn. The side lines and arcs below are drawn
            // in the capsule's own frame, not in the circles' frame.
            this.drawMatrix = this.Transform3D.LocalWorld;
            Matrix.CreateScale(ref this.Transform3D.Scale, out this.drawMatrix);
            Matrix.Multiply(ref this.drawMatrix, ref this.rotationMatrix, out this.drawMatrix);
            Matrix.CreateTranslation(ref this.boxCollider.Center, out this.translationMatrix);
            Matrix.Multiply(ref this.drawMatrix, ref this.translationMatrix, out this.drawMatrix);

            // Four side lines run from -height to +height at ±radius on Z and on X, outlining the
            // cylinder part.
            this.secondVertex.X = this.currentTransformPosition.X;
            float height = h;
            this.secondVertex.Y = this.currentTransformPosition.Y + height;
            this.secondVertex.Z = this.currentTransformPosition.Z - this.Radius;
            this.firstVertex.X = this.currentTransformPosition.X;
            this.firstVertex.Y = this.currentTransformPosition.Y - height;
            this.firstVertex.Z = this.currentTransformPosition.Z - this.Radius;

            Vector3.Transform(ref this.secondVertex, ref this.drawMatrix, out this.secondVertex);
            Vector3.Transform(ref this.firstVertex, ref this.drawMatrix, out this.firstVertex);
            lineBatch.DrawLine(ref this.firstVertex, ref this.secondVertex, ref this.lineColor);

            // The two arcs close the outline at each end: angle 0 for the top, Pi for the bottom.
            this.transformVector.X = this.currentTransformPosition.X;
            this.transformVector.Y = this.currentTransformPosition.Y + height;
            lineBatch.DrawParabole(ref this.transformVector, 0, 0, ref this.drawMatrix, ref this.lineColor, ref this.radius, ref this.radius);
            this.transformVector.Y = this.currentTransformPosition.Y - height;
            lineBatch.DrawParabole(ref this.transformVector, MathHelper.Pi, 0, ref this.drawMatrix, ref this.lineColor, ref this.radius, ref this.radius);

            this.secondVertex.X = this.currentTransformPosition.X;
            this.secondVertex.Y = this.currentTransformPosition.Y + height;
            this.secondVertex.Z = this.currentTransformPosition.Z + this.Radius;
            this.firstVertex.X = this.currentTransformPosition.X;
            this.firstVertex.Y = this.currentTransformPosition.Y - height;
            this.firstVertex.Z = this.currentTransformPosition.Z + this.Radius;

            Vector3.Transform(ref this.secondVertex, ref this.drawMatrix, out this.secondVertex);
            Vector3.Transform(ref this.firstVertex, ref this.drawMatrix, out this.firstVertex);
            lineBatch.DrawLine(ref this.firstVertex, ref this.secondVertex, ref this.lineColor);

            // The same caps drawn a quarter turn around, so the ends show in the second plane too.
            this.transformVector.X = this.currentTransformPosition.X;
            this.transformVector.Y = this.currentTransformPosition.Y + height;
            lineBatch.DrawParabole(ref this.transformVector, 0, MathHelper.PiOver2, ref this.drawMatrix, ref this.lineColor, ref this.radius, ref height);
            this.transformVector.X = this.currentTransformPosition.X;
            this.transformVector.Y = this.currentTransformPosition.Y - height;
            lineBatch.DrawParabole(ref this.transformVector, MathHelper.Pi, MathHelper.PiOver2, ref this.drawMatrix, ref this.lineColor, ref this.radius, ref height);

            this.secondVertex.X = this.currentTransformPosition.X + this.Radius;
            this.secondVertex.Y = this.currentTransformPosition.Y + height;
            this.secondVertex.Z = this.currentTransformPosition.Z;
            this.firstVertex.X = this.currentTransformPosition.X + this.Radius;
            this.firstVertex.Y = this.currentTransformPosition.Y - height;
            this.firstVertex.Z = this.currentTransformPosition.Z;

            Vector3.Transform(ref this.secondVertex, ref this.drawMatrix, out this.secondVertex);
            Vector3.Transform(ref this.firstVertex, ref this.drawMatrix, out this.firstVertex);
            lineBatch.DrawLine(ref this.firstVertex, ref this.secondVertex, ref this.lineColor);

            this.secondVertex.X = this.currentTransformPosition.X - this.Radius;
            this.secondVertex.Y = this.currentTransformPosition.Y + height;
            this.secondVertex.Z = this.currentTransformPosition.Z;
            this.firstVertex.X = this.currentTransformPosition.X - this.Radius;
            this.firstVertex.Y = this.currentTransformPosition.Y - height;
            this.firstVertex.Z = this.currentTransformPosition.Z;

            Vector3.Transform(ref this.secondVertex, ref this.drawMatrix, out this.secondVertex);
            Vector3.Transform(ref this.firstVertex, ref this.drawMatrix, out this.firstVertex);
            lineBatch.DrawLine(ref this.firstVertex, ref this.secondVertex, ref this.lineColor);
        }

        /// <summary>
        /// Resolves the dependencies.
        /// </summary>
        protected internal override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // Clearing the flag forces the next BoundingBoxInitialize to re-read the model's
            // bounding box after dependencies change.
            this.boundingInitialized = false;
            base.ResolveDependencies();
        }

        /// <summary>
        /// Creates the PhysicsBodyInternal.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <returns>The body's physic.</returns>
        protected internal override PhysicsBody3D CreatePhysicObject(Simulation3D simulation)
        {
            // The physics body takes Length and Radius as they are now, so they must be set, or
            // read from the model, before the body is created.
            return simulation.CreateCapsule(this.Transform3D.Position, this.Transform3D.Orientation, this.Length, this.Radius);
        }

        /// <summary>
        /// Update the collider properties according to the RigidBody
        /// </summary>
        /// <param name="gameTime">Game Time</param>
        protected override void Update(TimeSpan gameTime)
        {
            // directionMatrix is only rebuilt when the axis changed. The flag is then cleared
            // whether or not a rebuild happened.
            if (this.directionChanged)
            {
                switch (this.direction)
                {
                    // Y is the capsule's native axis. Z and X are reached by a 90 degree turn
                    // about X and about Z respectively.
                    case AxisDirection.YAxis:
                        this.directionMatrix = Matrix.Identity;
                        break;
                    case AxisDirection.ZAxis:
                        this.directionMatrix = Matrix.CreateRotationX(MathHelper.ToRadians(90));
                        break;
                    default:
                        this.directionMatrix = Matrix.CreateRotationZ(MathHelper.ToRadians(90));
                        break;
                }
            }

            this.directionChanged = false;

            // Must run before the dirty checks below: a reinitialization sets positionDirty and
            // scaleDirty, so center and extent are recomputed in this same Update.
            this.BoundingBoxInitialize();

            // Recomputed only when the position changed or a reinitialization forced it. Each
            // branch caches the transform value so unchanged frames skip the work.
            if (this.positionDirty
                || (this.internalPosition != this.Transform3D.Position))
            {
                this.positionDirty = false;
                this.internalPosition = this.Transform3D.Position;

                // The box center is the initial local center moved by the world transform, plus
                // the collider's own center offset.
                Vector3.Transform(ref this.InitialBoundingBox.Center, ref this.Transform3D.LocalWorld, out this.localCenter);
                this.boxCollider.Center = this.center + this.localCenter;
            }

            if (this.scaleDirty || (this.internalScale != this.Transform3D.Scale))
            {
                this.scaleDirty = false;
                this.internalScale = this.Transform3D.Scale;
                this.CalculateHalfExtent();
                // Extents are multiplied per axis by the transform scale, so non-uniform scale
                // stretches the box on each axis separately.
                this.boxCollider.HalfExtent = this.halfExtent * this.Transform3D.Scale;
            }

            // rotationMatrix combines the axis choice with the body orientation. Changing only
            // Direction does not refresh it until the orientation also changes.
            if (this.internalQuaternion != this.Transform3D.Orientation)
            {
                this.internalQuaternion = this.Transform3D.Orientation;
                this.boxCollider.Orientation = this.Transform3D.Orientation;
                this.rotationMatrix = Matrix.Transform(Matrix.Identity, this.boxCollider.Orientation);

                Matrix.Multiply(ref this.directionMatrix, ref this.rotationMatrix, out this.rotationMatrix);
                Quaternion.CreateFromRotationMatrix(ref this.rotationMatrix, ref this.internalQuaternion);
            }
        }

        /// <summary>
        /// Called when [initialize].
        /// </summary>
        protected override void Initialize()
        {
            this.BoundingBoxInitialize();
        }

        /// <summary>
        /// Initialize Bounding Box.
        /// </summary>
        private void BoundingBoxInitialize()
        {
            // Runs on first use or when the model reports a refreshed bounding box. Model is
            // dereferenced unguarded in the body, so a model is required whenever the flag is
            // unset.
            if (!this.boundingInitialized || this.Model != null && this.Model.BoundingBoxRefreshed)
            {
                this.internalScale = this.Transform3D.Scale;
                Vector3[] corners = this.Model.BoundingBox.GetCorners();

                // Length is taken from the Y span of the eight box corners and radius from half
                // the Z span, so the model is assumed to be Y-aligned.
                this.CalculateLength(ref corners);
                this.CalculateRadius(ref corners);

                this.CalculateHalfExtent();

                // The initial box sits at the origin with no rotation. World position, scale and
                // orientation are applied later in Update.
                this.InitialBoundingBox = new BoundingOrientedBox(Vector3.Zero, this.halfExtent, Quaternion.Identity);
                this.boxCollider = this.InitialBoundingBox;
                this.localCenter = this.boxCollider.Center;
                this.halfExtent = this.boxCollider.HalfExtent;

                this.boundingInitialized = true;
                // Forces Update to apply position and scale to the new box even when the transform
                // itself has not moved.
                this.positionDirty = true;
                this.scaleDirty = true;
            }
        }

        private void CalculateHalfExtent()
        {
            // Example: radius 0.5 and length 1 give a Y half-extent of (1 + 0.5) / (2 + 0.5) =
            // 0.6, with X and Z half-extents of 0.5.
            this.halfExtent = new Vector3(this.Radius, this.Length + this.Radius, this.Radius);
            this.halfExtent.Y = this.halfExtent.Y / (2 + this.Radius);
        }

        private void CalculateLength(ref Vector3[] corners)
        {
            float minY = float.MaxValue;
            float maxY = float.MinValue;

            // GetCorners yields the eight box corners, hence the fixed count.
            for (int i = 0; i < 8; ++i)
            {
                minY = Math.Min(minY, corners[i].Y);
                maxY = Math.Max(maxY, corners[i].Y);
            }

            // Setting through the property also marks scale dirty.
            this.Length = Math.Abs(minY - maxY);
        }

        private void CalculateRadius(ref Vector3[] corners)
        {
            float minZ = float.MaxValue;
            float maxZ = float.MinValue;

            for (int i = 0; i < 8; ++i)
            {
                minZ = Math.Min(minZ, corners[i].Z);
                maxZ = Math.Max(maxZ, corners[i].Z);
            }

            // Half of the Z span. For example, corners from Z = -1 to Z = 1 give radius 1.
            this.Radius = Math.Abs(minZ - maxZ) / 2f;
        }
    }
}
