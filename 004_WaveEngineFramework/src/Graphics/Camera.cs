using System;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Viewport camera.
    /// By default it looks from (0, 0, -10) to (0,0,0) [Vector3.Zero] with Y + as the up vector.
    /// </summary>
    public class Camera : Behavior
    {
        #region Public properties
        /// <summary>
        /// Shared across all cameras so each new instance gets a distinct default name, "Camera0",
        /// "Camera1" and so on.
        /// </summary>
        private static int instances = 0;

        /// <summary>
        /// The bounding frustum
        /// </summary>
        public BoundingFrustum BoundingFrustum;

        /// <summary>
        /// The VIEW matrix
        /// </summary>
        public Matrix View;

        /// <summary>
        /// The PROJECTION matrix
        /// </summary>
        public Matrix Projection;

        /// <summary>
        /// The VIEWxPROJECTION matrix
        /// </summary>
        public Matrix ViewProjection;

        /// <summary>
        /// Position of the camera
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// Look at point of the camera
        /// </summary>
        public Vector3 LookAt;

        /// <summary>
        /// Up vector of the camera
        /// </summary>
        public Vector3 UpVector;

        private float fieldOfView;

        /// <summary>
        /// Gets or sets the field of view.
        /// </summary>
        /// <value>
        /// The field of view.
        /// </value>
        public float FieldOfView
        {
            get
            {
                return this.fieldOfView;
            }

            set
            {
                this.fieldOfView = value;
                this.refreshProjection = true;
            }
        }

        private float aspectRatio;

        /// <summary>
        /// Gets or sets the aspect ratio.
        /// </summary>
        /// <value>
        /// The aspect ratio.
        /// </value>
        public float AspectRatio
        {
            get
            {
                return this.aspectRatio;
            }

            set
            {
                this.aspectRatio = value;
                this.refreshProjection = true;
            }
        }

        private float farPlane;

        /// <summary>
        /// Gets or sets the far plane.
        /// </summary>
        /// <value>
        /// The far plane.
        /// </value>
        public float FarPlane
        {
            get
            {
                return this.farPlane;
            }

            set
            {
                this.farPlane = value;
                this.refreshProjection = true;
            }
        }

        private float nearPlane;

        /// <summary>
        /// Gets or sets the near plane.
        /// </summary>
        /// <value>
        /// The near plane.
        /// </value>
        public float NearPlane
        {
            get
            {
                return this.nearPlane;
            }

            set
            {
                this.nearPlane = value;
                this.refreshProjection = true;
            }
        }
        #endregion

        #region Private fields
        private int width;
        private int height;
        private float minZ;
        private float maxZ;

        private bool refreshProjection;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Camera" /> class.
        /// </summary>
        public Camera()
            : base("Camera" + instances++)
        {
            // -1 marks the aspect ratio as unset, so Initialize derives it from the render target
            // or the platform; any value assigned before Initialize is kept.
            this.aspectRatio = -1;
            // Screen size is captured once at construction, so Project and Unproject keep using
            // these pixel sizes even if the screen or render target size changes later.
            this.width = WaveServices.Platform.ScreenWidth;
            this.height = WaveServices.Platform.ScreenHeight;

            this.fieldOfView = MathHelper.PiOver4;
            this.nearPlane = 1f;
            this.farPlane = 10000f;

            this.Position = new Vector3(0, 0, -10);
            this.LookAt = Vector3.Zero;
            this.UpVector = new Vector3(0, 1, 0);

            // Depth range used when mapping NDC depth to and from screen depth; with 0 and 1 the
            // depth passes through unchanged.
            this.minZ = 0;
            this.maxZ = 1;
            this.refreshProjection = true;
        }
        #endregion

        #region Behavior methods
        /// <summary>
        /// Initializes this camera.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Only replaced while still unset, so an explicit AspectRatio wins; a render target of
            // 800x600 gives 1.333.
            if (this.aspectRatio == -1)
            {
                if (RenderManager.RenderTarget == null)
                {
                    this.aspectRatio = WaveServices.Platform.AspectRatio;
                }
                else
                {
                    this.aspectRatio = (float)RenderManager.RenderTarget.Width / (float)RenderManager.RenderTarget.Height;
                }
            }

            // Forces CalcProjection on the first Update, because the render target may have
            // changed since construction and affects the Y flip.
            this.refreshProjection = true;
            this.BoundingFrustum = new BoundingFrustum(Matrix.Identity);
            // Runs one Update at once so View, Projection and the frustum are valid before the
            // first frame.
            this.Update(TimeSpan.Zero);
        }

        /// <summary>
        /// Updates this camera with the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            // The projection is rebuilt only after one of the four lens properties changes; the
            // view is rebuilt every frame since Position and LookAt are public fields.
            if (this.refreshProjection)
            {
                this.CalcProjection();
                this.refreshProjection = false;
            }

            // Calc view and projection
            Matrix.CreateLookAt(ref this.Position, ref this.LookAt, ref this.UpVector, out this.View);
            Matrix.Multiply(ref this.View, ref this.Projection, out this.ViewProjection);

            // A new frustum is built every frame from the combined matrix and is what culling
            // tests against.
            this.BoundingFrustum = new BoundingFrustum(this.ViewProjection);
        }
        #endregion

        #region Project and Unproject
        /// <summary>
        /// Projects the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="view">The view.</param>
        /// <param name="projection">The projection.</param>
        /// <param name="world">The world.</param>
        /// <returns>The projection value of parameter source.</returns>
        public Vector3 Project(
            ref Vector3 source,
            ref Matrix view,
            ref Matrix projection,
            ref Matrix world)
        {
            Matrix vwp, vw;
            Matrix.Multiply(ref world, ref view, out vw);
            Matrix.Multiply(ref vw, ref projection, out vwp);

            // Transform the vector in NDC space
            Vector3 dest;
            Vector3.Transform(ref source, ref vwp, out dest);

            // Transforms vector in world space
            float w = (((source.X * vwp.M14) + (source.Y * vwp.M24)) + (source.Z * vwp.M34)) + vwp.M44;
            if (!this.WithinEpsilon(w, 1f))
            {
                dest.X = dest.X / w;
                dest.Y = dest.Y / w;
                dest.Z = dest.Z / w;
            }

            // Maps NDC x from -1..1 to 0..width, so with width 1280, x = 0 lands at 640.
            dest.X = ((dest.X + 1.0f) * 0.5f) * this.width;
            // Y is negated because screen Y grows downward: NDC y = 1 maps to row 0 and y = -1
            // maps to the height.
            dest.Y = ((-dest.Y + 1.0f) * 0.5f) * this.height;
            dest.Z = (dest.Z * (this.maxZ - this.minZ)) + this.minZ;

            return dest;
        }

        /// <summary>
        /// Unprojects the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="view">The view.</param>
        /// <param name="projection">The projection.</param>
        /// <param name="world">The world.</param>
        /// <returns>The unprojection value of parameter source.</returns>
        public Vector3 Unproject(
            ref Vector3 source,
            ref Matrix view,
            ref Matrix projection,
            ref Matrix world)
        {
            Matrix matrix, vw, vwp;
            Matrix.Multiply(ref world, ref view, out vw);
            Matrix.Multiply(ref vw, ref projection, out vwp);
            Matrix.Invert(ref vwp, out matrix);

            // Reverse of the screen mapping in Project: pixel x = width/2 becomes NDC 0. The
            // source argument is passed by ref and is overwritten with these NDC values.
            source.X = ((source.X / this.width) * 2f) - 1;
            source.Y = -(((source.Y / this.height) * 2f) - 1);
            source.Z = (source.Z - this.minZ) / (this.maxZ - this.minZ);

            Vector3 dest = Vector3.Transform(source, matrix);

            // Uses the already rewritten NDC source, so w matches the point that was transformed.
            float w = (((source.X * matrix.M14) + (source.Y * matrix.M24)) + (source.Z * matrix.M34)) + matrix.M44;
            if (!this.WithinEpsilon(w, 1f))
            {
                dest.X = dest.X / w;
                dest.Y = dest.Y / w;
                dest.Z = dest.Z / w;
            }

            return dest;
        }
        #endregion

        #region Contains
        /// <summary>
        /// Detects whether the given MeshCollider3D is contained inside the camera's frustum
        /// </summary>
        /// <param name="meshCollider">The mesh collider.</param>
        /// <returns>True if the MeshCollider3D is contained by the frustum; otherwise, false.</returns>
        public bool Contains(Physics3D.Collider3D meshCollider)
        {
            // The ArgumentNullException string is passed as the parameter name, not as the
            // message.
            if (meshCollider == null)
            {
                throw new ArgumentNullException("MeshCollider cannot be null.");
            }

            return meshCollider.ContainIn(this);
        }
        #endregion

        /// <summary>
        /// Calculates the projection matrix.
        /// </summary>
        private void CalcProjection()
        {
            this.Projection = Matrix.CreatePerspectiveFieldOfView(this.fieldOfView, this.aspectRatio, this.nearPlane, this.farPlane);

            // Invert y value if using a render target
            if (RenderManager.RenderTarget != null)
            {
                // Flips Y only while a render target is active, so the image is not drawn upside
                // down in the target; a later target change needs the projection refreshed.
                this.Projection.M22 = -this.Projection.M22;
            }
        }

        /// <summary>
        /// Withins the epsilon.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">The b.</param>
        /// <returns>True if -float.Epsilon &lt;= (a - b) &lt;= float.Epsilon; otherwise, false.</returns>
        private bool WithinEpsilon(float a, float b)
        {
            // Both bounds equal the smallest positive float, so this holds only for a difference
            // of zero or a denormal one.
            float difference = a - b;
            return ((-float.Epsilon <= difference) && (difference <= float.Epsilon));
        }
    }
}
