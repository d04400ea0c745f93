using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// Circle collider.
    /// </summary>
    public class CircleCollider : Collider2D
    {
        /// <summary>
        /// Instance counter.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The position.
        /// </summary>
        private Vector2 position;

        /// <summary>
        /// The origin.
        /// </summary>
        private Vector2 origin;

        /// <summary>
        /// The internal center.
        /// </summary>
        private Vector2 internalCenter;

        /// <summary>
        /// The internal radius.
        /// </summary>
        private float internalRadius;

        /// <summary>
        /// The radius.
        /// </summary>
        private float radius;

        /// <summary>
        /// The debug line color.
        /// </summary>
        private Color lineColor;

        /// <summary>
        /// Define if the physics body has been created or no.
        /// </summary>
        private bool isPhysicsBodyCreated;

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
        /// Gets or sets the radius.
        /// </summary>
        /// <value>
        /// The radius.
        /// </value>
        public float Radius
        {
            get
            {
                return this.radius;
            }

            set
            {
                if (this.isPhysicsBodyCreated)
                {
                    throw new InvalidOperationException("The physics body has already created.");
                }

                this.radius = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CircleCollider" /> class.
        /// </summary>
        public CircleCollider()
            : base("CircleCollider" + instances++)
        {
            this.radius = 0.5f;
            this.ShapeCenter = Vector2.Zero;
            this.lineColor = Color.Red;
        }

        /// <summary>
        /// Check if the point is contained in this collider
        /// </summary>
        /// <param name="point">point to check</param>
        /// <returns>True if the point is inside this collider</returns>
        public override bool Contain(Vector2 point)
        {
            Vector2 c = this.internalCenter;
            // The effective radius is the scaled sprite half-size times Radius times two, so the
            // default Radius of 0.5 gives exactly the sprite half-size. Example: a 64x32 sprite at
            // scale 1 gives 32 * 0.5 * 2 = 32.
            float r = this.internalRadius * this.radius * 2;

            // The test is strict, so a point exactly on the circle is outside.
            return Vector2.Distance(point, c) < r;
        }

        /// <summary>
        /// Draw the collider lines.
        /// </summary>
        /// <param name="lineBatch">The batch for draw the lines.</param>
        public override void DrawDebugLines(LineBatch2D lineBatch)
        {
            if (lineBatch == null)
            {
                throw new ArgumentNullException("lineBatch2D cannot be null.");
            }

            Vector2 c = this.internalCenter;
            float r = this.internalRadius * this.radius * 2;
            // Same radius formula as Contain, so the outline matches the containment test.
            lineBatch.DrawCircleVM(ref c, r, ref this.lineColor);
        }

        /// <summary>
        /// UpdateValues.
        /// </summary>
        /// <param name="gameTime">The frame time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            float scaleX = this.Transform2D.XScale;
            float scaleY = this.Transform2D.YScale;
            float sizeX = this.Transform2D.Rectangle.Width * scaleX;
            float sizeY = this.Transform2D.Rectangle.Height * scaleY;
            // The circle takes the larger scaled side, so a non-square sprite is fully covered.
            // Example: 40x20 at scale 2 gives max(80, 40) / 2 = 40.
            this.internalRadius = MathHelper.Max(sizeX, sizeY) / 2.0f;

            this.origin = this.Transform2D.Origin;
            // Origin is stored as a fraction of the size, so it is turned into scaled pixels here.
            // Example: origin 0.5 on a width of 64 at scale 2 gives 64.
            this.origin.X *= scaleX * this.Transform2D.Rectangle.Width;
            this.origin.Y *= scaleY * this.Transform2D.Rectangle.Height;

            this.position.X = this.Transform2D.Rectangle.X + this.Transform2D.X + this.ShapeCenter.X;
            this.position.Y = this.Transform2D.Rectangle.Y + this.Transform2D.Y + this.ShapeCenter.Y;

            // Center is the top-left corner after the origin shift, plus half the scaled size.
            this.internalCenter.X = (this.position.X - this.origin.X) + (sizeX / 2);
            this.internalCenter.Y = (this.position.Y - this.origin.Y) + (sizeY / 2);
        }

        /// <summary>
        /// Create the physics object.
        /// </summary>
        /// <param name="simulation">Current simulation.</param>
        /// <returns>My physic body.</returns>
        protected internal override PhysicsBody2D CreatePhysicObject(Simulation2D simulation)
        {
            // Recomputes center and radius now, since the body may be created before the first
            // frame update.
            this.Update(TimeSpan.Zero);
            Vector2 c = this.internalCenter;
            float r = this.internalRadius * this.radius * 2;
            var physicsBody2D = simulation.CreateCircle(c, r);
            // From here on Radius throws, because the body was built with the old value.
            this.isPhysicsBodyCreated = true;
            return physicsBody2D;
        }
    }
}
