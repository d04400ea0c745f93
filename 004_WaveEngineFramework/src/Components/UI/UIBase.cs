using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.UI;

namespace WaveEngine.Components.UI
{
    /// <summary>
    /// Base of the UI elements: an entity with a transform and a control that the layout places.
    /// </summary>
    public abstract class UIBase : BaseDecorator
    {
        /// <summary>
        /// The row and column in a grid.
        /// </summary>
        internal int Row, Column;

        /// <summary>
        /// Initializes a new instance of the <see cref="UIBase"/> class.
        /// </summary>
        /// <param name="name">The entity name.</param>
        /// <param name="control">The control.</param>
        protected UIBase(string name, Control control)
        {
            this.Control = control;
            this.entity = new Entity(name)
                .AddComponent(new Transform2D())
                .AddComponent(control);
        }

        /// <summary>
        /// Gets or sets the width; 0 lets the content decide.
        /// </summary>
        public float Width
        {
            get { return this.Control.Width; }
            set { this.Control.Width = value; }
        }

        /// <summary>
        /// Gets or sets the height; 0 lets the content decide.
        /// </summary>
        public float Height
        {
            get { return this.Control.Height; }
            set { this.Control.Height = value; }
        }

        /// <summary>
        /// Gets or sets the margin.
        /// </summary>
        public Thickness Margin
        {
            get { return this.Control.Margin; }
            set { this.Control.Margin = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get { return this.Control.HorizontalAlignment; }
            set { this.Control.HorizontalAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the vertical alignment.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get { return this.Control.VerticalAlignment; }
            set { this.Control.VerticalAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the draw order.
        /// </summary>
        public float DrawOrder
        {
            get { return this.entity.FindComponent<Transform2D>().DrawOrder; }
            set { this.entity.FindComponent<Transform2D>().DrawOrder = value; }
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        internal Control Control { get; private set; }

        /// <summary>
        /// Sets a property that the element takes from outside, such as its grid row.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        public void SetValue(DependencyProperty property, object value)
        {
            property.SetValue(this, value);
        }
    }
}
