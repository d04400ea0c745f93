/*
 * Keeps a box collider in step with its entity's 2D transform, and answers point tests and debug
 * drawing for that box. Update turns the transform's rectangle, scale, origin and ShapeCenter into
 * the private size, origin, position and internalCenter fields. Contain and DrawDebugLines read
 * only those fields plus the current rotation, so they reflect the last Update. CreatePhysicObject
 * builds the simulation body from the transform directly and marks the body as created, after
 * which Size can no longer be set.
 */
using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Physics;

namespace WaveEngine.Framework.Physics2D
{
    /// <summary>
    /// RetangleCollider.
    /// </summary>
    public class RectangleCollider : Collider2D
    {
        /// <summary>
        /// Instance counter.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The internal center.
        /// </summary>
        private Vector2 internalCenter;

        /// <summary>
        /// The position.
        /// </summary>
        private Vector2 position;

        /// <summary>
        /// The size.
        /// </summary>
        private Vector2 size;

        /// <summary>
        /// The debug line color.
        /// </summary>
        private Color lineColor;

        /// <summary>
        /// The origin.
        /// </summary>
        private Vector2 origin;

        /// <summary>
        /// Define if the physics body has been created or no.
        /// </summary>
        private bool isPhysicsBodyCreated;

        /// <summary>
        /// Gets or sets the Rectangle color.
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
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public Vector2 Size
        {
            get
            {
                return this.size;
            }

            set
            {
                // Once CreatePhysicObject has run, the simulation body already has its size, so a
                // new value is refused with an exception.
                if (this.isPhysicsBodyCreated)
                {
                    throw new InvalidOperationException("The physics body has already created.");
                }
                else
                {
                    this.size = value;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleCollider" /> class.
        /// </summary>
        public RectangleCollider()
            : base("RectangleCollider" + instances++)
        {
            // Unit default; Update replaces it with the scaled rectangle size, so it holds only
            // until the first update.
            this.size = new Vector2(1);
            this.lineColor = Color.Orange;
            this.origin = Vector2.Zero;
        }

        /// <summary>
        /// Check if the point is contained in this collider
        /// </summary>
        /// <param name="point">point to check</param>
        /// <returns>True if the point is inside this collider</returns>
        public override bool Contain(Vector2 point)
        {
            // Corners of the unrotated box in the order top-left, top-right, bottom-right,
            // bottom-left, with y growing downward.
            Vector2 pt = this.position - this.origin;
            Vector2 p1 = new Vector2(pt.X + this.size.X, pt.Y);
            Vector2 p2 = pt + this.size;
            Vector2 p3 = new Vector2(pt.X, pt.Y + this.size.Y);

            float angle = this.Transform2D.Rotation;

            float cosine = (float)Math.Cos(angle);
            float sine = (float)Math.Sin(angle);

            // These offsets make the rotation turn about internalCenter rather than the world
            // origin: for a corner p and center c, rotating p and adding this offset equals
            // rotating (p − c) and adding c back.
            float offsetx = -(this.internalCenter.X * cosine) + (this.internalCenter.Y * sine) + this.internalCenter.X;
            float offsety = -(this.internalCenter.X * sine) - (this.internalCenter.Y * cosine) + this.internalCenter.Y;

            Vector2[] vertices = new Vector2[4];
            vertices[0] = new Vector2(pt.X * cosine - pt.Y * sine + offsetx, pt.X * sine + pt.Y * cosine + offsety);
            vertices[1] = new Vector2((p1.X * cosine) - (p1.Y * sine) + offsetx, (p1.X * sine) + (p1.Y * cosine) + offsety);
            vertices[2] = new Vector2((p2.X * cosine) - (p2.Y * sine) + offsetx, (p2.X * sine) + (p2.Y * cosine) + offsety);
            vertices[3] = new Vector2((p3.X * cosine) - (p3.Y * sine) + offsetx, (p3.X * sine) + (p3.Y * cosine) + offsety);

            // A point is inside a convex polygon when it lies on the same side of every edge.
            bool inside = true;

            for (int i = 0; i < 4; i++)
            {
                int j = (i + 1) % 4;
                // 2D cross product of edge i→j with the vector from vertex i to the point. With
                // positive sizes this corner order gives interior points a non-negative value.
                // Points exactly on an edge give zero and count as inside. If a size component is
                // negative, the winding reverses and the signs flip.
                float p = ((vertices[j].X - vertices[i].X) * (point.Y - vertices[i].Y)) - ((point.X - vertices[i].X) * (vertices[j].Y - vertices[i].Y));

                if (p < 0)
                {
                    inside = false;
                    // A single edge with the point on its outer side is enough to reject it.
                    break;
                }
            }

            return inside;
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

            // Same rotated corners as Contain; any change to the corner math must be made in both
            // methods.
            Vector2 pt = this.position - this.origin;
            Vector2 p1 = new Vector2(pt.X + this.size.X, pt.Y);
            Vector2 p2 = pt + this.size;
            Vector2 p3 = new Vector2(pt.X, pt.Y + this.size.Y);
            float angle = this.Transform2D.Rotation;

            float cosine = (float)Math.Cos(angle);
            float sine = (float)Math.Sin(angle);

            float offsetx = -(this.internalCenter.X * cosine) + (this.internalCenter.Y * sine) + this.internalCenter.X;
            float offsety = -(this.internalCenter.X * sine) - (this.internalCenter.Y * cosine) + this.internalCenter.Y;

            Vector2 v0 = new Vector2(pt.X * cosine - pt.Y * sine + offsetx, pt.X * sine + pt.Y * cosine + offsety);
            Vector2 v1 = new Vector2((p1.X * cosine) - (p1.Y * sine) + offsetx, (p1.X * sine) + (p1.Y * cosine) + offsety);
            Vector2 v2 = new Vector2((p2.X * cosine) - (p2.Y * sine) + offsetx, (p2.X * sine) + (p2.Y * cosine) + offsety);
            Vector2 v3 = new Vector2((p3.X * cosine) - (p3.Y * sine) + offsetx, (p3.X * sine) + (p3.Y * cosine) + offsety);

            // Draws the top, bottom, right and left edges, closing the outline.
            lineBatch.DrawLineVM(ref v0, ref v1, ref this.lineColor);
            lineBatch.DrawLineVM(ref v2, ref v3, ref this.lineColor);
            lineBatch.DrawLine(ref v1, ref v2, ref this.lineColor);
            lineBatch.DrawLine(ref v3, ref v0, ref this.lineColor);
        }

        /// <summary>
        /// Updates the values.
        /// </summary>
        /// <param name="gameTime">The frame time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            // Example: a 100×50 rectangle at (0,0), scale (2,1), origin (0.5,0.5), transform at
            // (10,20) and ShapeCenter zero gives size (200,50), origin offset (100,25), position
            // (10,20) and internalCenter (10−100+100, 20−25+25) = (10,20).
            float scaleX = this.Transform2D.XScale;
            float scaleY = this.Transform2D.YScale;
            this.size.X = this.Transform2D.Rectangle.Width * scaleX;
            this.size.Y = this.Transform2D.Rectangle.Height * scaleY;

            // The origin is a fraction of the rectangle, so it is multiplied by the scaled size to
            // get an offset in the same units as position.
            this.origin = this.Transform2D.Origin;
            this.origin.X *= scaleX * this.Transform2D.Rectangle.Width;
            this.origin.Y *= scaleY * this.Transform2D.Rectangle.Height;

            this.position.X = this.Transform2D.Rectangle.X + this.Transform2D.X + this.ShapeCenter.X;
            this.position.Y = this.Transform2D.Rectangle.Y + this.Transform2D.Y + this.ShapeCenter.Y;

            // Center of the unrotated box: its top-left corner (position minus origin) plus half
            // the size.
            this.internalCenter.X = (this.position.X - this.origin.X) + (this.size.X / 2);
            this.internalCenter.Y = (this.position.Y - this.origin.Y) + (this.size.Y / 2);
        }

        /// <summary>
        /// Create the physics object.
        /// </summary>
        /// <param name="simulation">Current simulation.</param>
        /// <returns>My physic body.</returns>
        protected internal override PhysicsBody2D CreatePhysicObject(Simulation2D simulation)
        {
            // Set before the body is created so that Size is locked from here on. The body takes
            // the transform position and the scaled rectangle size, not the fields computed by
            // Update.
            this.isPhysicsBodyCreated = true;
            return simulation.CreateRectangle(
                new Vector2(
                    this.Transform2D.X,
                    this.Transform2D.Y),
                this.Transform2D.Rectangle.Width * this.Transform2D.XScale,
                this.Transform2D.Rectangle.Height * this.Transform2D.YScale);
        }
    }
}
