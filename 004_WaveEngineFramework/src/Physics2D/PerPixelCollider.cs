using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Per pixel collider.
    /// </summary>
    public class PerPixelCollider : Collider2D
    {
        /// <summary>
        /// Instance counter.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The matrix.
        /// </summary>
        private Matrix matrix;

        /// <summary>
        /// Save the transformed points.
        /// </summary>
        private Vector2 leftTop, rightTop, leftBottom, rightBottom;

        /// <summary>
        /// The bounding rectangle.
        /// </summary>
        private Rectangle boundingRectangle;

        /// <summary>
        /// The debug line color.
        /// </summary>
        private Color lineColor;

        /// <summary>
        /// The texture.
        /// </summary>
        private Texture2D texture;

        /// <summary>
        /// The texture path.
        /// </summary>
        private string texturePath;

        /// <summary>
        /// The global asset?.
        /// </summary>
        private bool isGlobalAsset;

        /// <summary>
        /// The texture data.
        /// </summary>
        private bool[] textureData;

        /// <summary>
        /// The threshold.
        /// </summary>
        private float threshold;

        /// <summary>
        /// Defines whether the object is disposed or not.
        /// </summary>
        protected bool disposed = false;

        /// <summary>
        /// Gets or sets the circle color.
        /// </summary>
        /// <value>
        /// The lines color.
        /// </value>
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
        /// Gets threshold.
        /// </summary>
        /// <value>
        /// The threshold.
        /// </value>
        public float Threshold
        {
            get { return this.threshold; }
        }

        /// <summary>
        /// Gets the texture.
        /// </summary>
        /// <value>
        /// The texture.
        /// </value>
        public Texture2D Texture
        {
            get { return this.texture; }
        }

        /// <summary>
        /// Gets texture path.
        /// </summary>
        /// <value>
        /// The texture path.
        /// </value>
        public string TexturePath
        {
            get
            {
                return this.texturePath;
            }

            protected set
            {
                this.texturePath = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is global asset.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is global asset; otherwise, <c>false</c>.
        /// </value>
        public bool IsGlobalAsset
        {
            get
            {
                return this.isGlobalAsset;
            }

            set
            {
                if (this.isInitialized)
                {
                    throw new InvalidOperationException("Asset has already initialized.");
                }

                this.isGlobalAsset = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PerPixelCollider" /> class.
        /// </summary>
        /// <param name="texturePath">The texture path.</param>
        /// <param name="threshold">The threshold.</param>
        public PerPixelCollider(string texturePath, float threshold)
             : base("PerPixelCollider" + instances++)
        {
            if (string.IsNullOrEmpty(texturePath))
            {
                throw new ArgumentException("TexturePath can not be null.");
            }

            this.matrix = new Matrix();
            this.threshold = threshold;
            this.TexturePath = texturePath;
            this.lineColor = Color.OrangeRed;
        }

        /// <summary>
        /// Determines whether the specified point is contained.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns><c>true</c> if contain the specified point. otherwise, <c>false</c>.</returns>
        public override bool Contain(Vector2 point)
        {
            // Maps the world point back into texture pixel space with the inverse of the transform
            // built in Update.
            Matrix matrix;
            Matrix.Invert(ref this.matrix, out matrix);
            Vector2.Transform(ref point, ref matrix, out point);
            int x = (int)point.X;
            int y = (int)point.Y;
            // The index alone can stay in range while x wraps to the next row, so x and y are also
            // checked against the texture size.
            int cellIndex = y * this.texture.Width + x;

            // Points outside the texture are never contained.
            if (cellIndex < 0 || cellIndex >= this.textureData.Length ||
                x >= this.texture.Width || x < 0 ||
                y >= this.texture.Height || y < 0)
            {
                return false;
            }

            // True only where alpha exceeded the threshold when the mask was built.
            return this.textureData[cellIndex];
        }

        /// <summary>
        /// Determines whether the specified collider intersects.
        /// </summary>
        /// <param name="collider">The collider.</param>
        /// <returns><c>true</c> if the specified collider intersects; otherwise, <c>false</c>.</returns>
        public bool Intersects(PerPixelCollider collider)
        {
            if (collider == null)
            {
                throw new ArgumentNullException("Collider cannot be null");
            }

            PerPixelCollider collider1;
            PerPixelCollider collider2;

            // The collider with the smaller mask is walked pixel by pixel, which keeps the loop
            // short; the result does not depend on the order.
            if (this.textureData.Length > collider.textureData.Length)
            {
                collider1 = collider;
                collider2 = this;
            }
            else
            {
                collider1 = this;
                collider2 = collider;
            }

            Transform2D transformA = collider1.Transform2D;
            Transform2D transformB = collider2.Transform2D;

            //// Widths and heights
            int widthA = (int)transformA.Rectangle.Width;
            int heightA = (int)transformA.Rectangle.Height;
            int widthB = (int)transformB.Rectangle.Width;
            int heightB = (int)transformB.Rectangle.Height;
            bool[] dataA = collider1.textureData;
            bool[] dataB = collider2.textureData;

            Rectangle boundingRectangleA = collider1.boundingRectangle;
            Rectangle boundingRectangleB = collider2.boundingRectangle;
            // The cheap bounding-box test runs first; the pixel scan only runs when the boxes
            // overlap.
            if (boundingRectangleA.Intersects(boundingRectangleB))
            {
                Matrix matrix;
                Matrix.Invert(ref collider2.matrix, out matrix);
                // The product maps a pixel of the first collider into the pixel space of the
                // second.
                Matrix.Multiply(ref collider1.matrix, ref matrix, out matrix);

                Vector2 xStep = new Vector2();
                // The matrix rows give how far one step in x or y on the first collider moves in
                // the second; the translation row gives where pixel (0,0) lands.
                xStep.X = matrix.M11;
                xStep.Y = matrix.M12;

                Vector2 yStep = new Vector2();
                yStep.X = matrix.M21;
                yStep.Y = matrix.M22;

                Vector2 position = new Vector2();
                position.X = matrix.M41;
                position.Y = matrix.M42;

                // Uses the rectangle sizes of the transforms as mask width and height, so they
                // have to match the texture sizes.
                for (int y = 0; y < heightA; y++)
                {
                    Vector2 pos = position;
                    for (int x = 0; x < widthA; x++)
                    {
                        int xB = (int)pos.X;
                        int yB = (int)pos.Y;

                        ////Check if the current location is inside the bounds of collider B
                        if (0 <= xB && xB < widthB && 0 <= yB && yB < heightB)
                        {
                            bool a = dataA[x + y * widthA];
                            bool b = dataB[xB + yB * widthB];

                            ////Check that the mask values are relevant
                            if (a)
                            {
                                if (b)
                                {
                                    // Returns on the first pixel that is solid in both masks.
                                    return true;
                                }
                            }
                        }

                        //// Move to the next pixel in the "row"
                        pos += xStep;
                    }

                    //// Move to the next row
                    position += yStep;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the bounding rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        /// <param name="transform">The transform.</param>
        private void UpdateBoundingRectangle(ref RectangleF rectangle, ref Matrix transform)
        {
            // get all four corners in local space
            this.leftTop = new Vector2(rectangle.Left, rectangle.Top);
            this.rightTop = new Vector2(rectangle.Right, rectangle.Top);
            this.leftBottom = new Vector2(rectangle.Left, rectangle.Bottom);
            this.rightBottom = new Vector2(rectangle.Right, rectangle.Bottom);

            // transform them
            Vector2.Transform(ref this.leftTop, ref transform, out this.leftTop);
            Vector2.Transform(ref this.rightTop, ref transform, out this.rightTop);
            Vector2.Transform(ref this.leftBottom, ref transform, out this.leftBottom);
            Vector2.Transform(ref this.rightBottom, ref transform, out this.rightBottom);

            // The box is axis-aligned and encloses all four rotated corners, then is truncated to
            // whole pixels.
            Vector2 min = Vector2.Min(Vector2.Min(this.leftTop, this.rightTop), Vector2.Min(this.leftBottom, this.rightBottom));
            Vector2 max = Vector2.Max(Vector2.Max(this.leftTop, this.rightTop), Vector2.Max(this.leftBottom, this.rightBottom));

            this.boundingRectangle.X = (int)min.X;
            this.boundingRectangle.Y = (int)min.Y;
            this.boundingRectangle.Width = (int)(max.X - min.X);
            this.boundingRectangle.Height = (int)(max.Y - min.Y);
        }

        /// <summary>
        /// Draws the debug lines.
        /// </summary>
        /// <param name="lineBatch">The batch for draw the lines.</param>
        public override void DrawDebugLines(LineBatch2D lineBatch)
        {
            if (lineBatch == null)
            {
                throw new ArgumentNullException("lineBatch2D cannot be null.");
            }

            lineBatch.DrawLineVM(ref this.leftTop, ref this.rightTop, ref this.lineColor);
            lineBatch.DrawLineVM(ref this.leftBottom, ref this.rightBottom, ref this.lineColor);

            lineBatch.DrawLine(ref this.rightTop, ref this.rightBottom, ref this.lineColor);
            lineBatch.DrawLine(ref this.leftBottom, ref this.leftTop, ref this.lineColor);
        }

        /// <summary>
        /// Releases all resource used by the <see cref="PerPixelCollider"/> object.
        /// </summary>
        /// <remarks>
        /// Call <see cref="Dispose"/> when you are finished using the <see cref="PerPixelCollider"/>. The
        /// <see cref="Dispose"/> method leaves the <see cref="PerPixelCollider"/> in an unusable state. After
        /// calling <see cref="Dispose"/>, you must release all references to the
        /// <see cref="PerPixelCollider"/> so the garbage collector can reclaim the memory that the
        /// <see cref="PerPixelCollider"/> was occupying.
        /// </remarks>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Updates the values.
        /// </summary>
        /// <param name="gameTime">The frame time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            Transform2D transform = this.Transform2D;

            // Order matters: shift by the origin in pixels, then scale, then rotate about that
            // origin, then move to the world position.
            this.matrix =
                Matrix.CreateTranslation(new Vector3(-transform.Origin.X * transform.Rectangle.Width, -transform.Origin.Y * transform.Rectangle.Height, 0)) *
                Matrix.CreateScale(new Vector3(transform.XScale, transform.YScale, 1)) *
                Matrix.CreateRotationZ(transform.Rotation) *
                Matrix.CreateTranslation(new Vector3(transform.X, transform.Y, 0));

            // Also refreshes the stored corners that DrawDebugLines uses.
            this.UpdateBoundingRectangle(ref transform.Rectangle, ref this.matrix);
        }

        /// <summary>
        /// Creates the physic object.
        /// </summary>
        /// <param name="simulation">Current simulation.</param>
        /// <returns>My physic body.</returns>
        protected internal override PhysicsBody2D CreatePhysicObject(Simulation2D simulation)
        {
            // The physics body is an unrotated rectangle of the scaled sprite size, not the pixel
            // mask.
            return simulation.CreateRectangle(
                new Vector2(
                    this.Transform2D.X,
                    this.Transform2D.Y),
                this.Transform2D.Rectangle.Width * this.Transform2D.XScale,
                this.Transform2D.Rectangle.Height * this.Transform2D.YScale);
        }

        /// <summary>
        /// Initialize collider and calculation his center.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // A disposed collider cannot reload its texture.
            if (disposed)
            {
                throw new ObjectDisposedException("ImageAtlasRenderer");
            }

            if (this.isGlobalAsset)
            {
                this.texture = WaveServices.Assets.Global.LoadAsset<Texture2D>(this.TexturePath);
            }
            else
            {
                this.texture = this.Assets.LoadAsset<Texture2D>(this.TexturePath);
            }

            // Builds a mask with one entry per pixel, in row-major order, that Contain and
            // Intersects index as y * width + x.
            Color[] pixels = this.Texture.GetData();
            int length = pixels.Length;
            this.textureData = new bool[length];
            for (int n = 0; n < length; n++)
            {
                // The threshold is compared against alpha from 0 to 255, so a threshold of 0 keeps
                // every pixel with any alpha.
                this.textureData[n] = pixels[n].A > this.threshold;
            }
        }

        /// <summary>
        /// Releases the allocated resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Only local assets are unloaded here; global ones are shared with other
                    // users.
                    if (!this.IsGlobalAsset)
                    {
                        this.Assets.UnloadAsset(this.TexturePath);
                    }

                    this.disposed = true;
                }
            }
        }
    }
}
