using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Framework.UI
{
    /// <summary>
    /// The layout part of a UI element: measured, then placed by the Layout service, which
    /// moves the entity's <see cref="Transform2D"/>.
    /// </summary>
    public abstract class Control : Component
    {
        /// <summary>
        /// The entity's transform.
        /// </summary>
        [RequiredComponent]
        public Transform2D Transform2D;

        /// <summary>
        /// Initializes a new instance of the <see cref="Control"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected Control(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// Gets or sets the space around the control.
        /// </summary>
        public Thickness Margin { get; set; }

        /// <summary>
        /// Gets or sets the horizontal alignment.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// Gets or sets the vertical alignment.
        /// </summary>
        public VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// Gets the size the control wants, margin included, as the last Measure found it.
        /// </summary>
        public Vector2 DesiredSize { get; protected set; }

        /// <summary>
        /// Works out the size the control wants within the available size.
        /// </summary>
        /// <param name="availableSize">The available size.</param>
        public virtual void Measure(Vector2 availableSize)
        {
            this.DesiredSize = new Vector2(this.Width + this.Margin.Left + this.Margin.Right, this.Height + this.Margin.Top + this.Margin.Bottom);
        }

        /// <summary>
        /// Places the control within an area by its alignments and margin.
        /// </summary>
        /// <param name="finalSize">The area.</param>
        public virtual void Arrange(RectangleF finalSize)
        {
            float x = finalSize.X + this.Margin.Left;
            float y = finalSize.Y + this.Margin.Top;
            float freeX = finalSize.Width - this.DesiredSize.X;
            float freeY = finalSize.Height - this.DesiredSize.Y;
            x += this.HorizontalAlignment == HorizontalAlignment.Center ? freeX / 2 : this.HorizontalAlignment == HorizontalAlignment.Right ? freeX : 0;
            y += this.VerticalAlignment == VerticalAlignment.Center ? freeY / 2 : this.VerticalAlignment == VerticalAlignment.Bottom ? freeY : 0;
            this.Transform2D.X = x;
            this.Transform2D.Y = y;
        }
    }
}
