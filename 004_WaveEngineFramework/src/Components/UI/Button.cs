using System;
using WaveEngine.Components.Gestures;
using WaveEngine.Framework.Physics2D;

namespace WaveEngine.Components.UI
{
    /// <summary>
    /// An image that raises <see cref="Click"/> when touched.
    /// </summary>
    public class Button : UIBase
    {
        /// <summary>
        /// Number of buttons created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="Button"/> class.
        /// </summary>
        public Button()
            : base("Button" + instances++, new ImageControl(null))
        {
            this.entity.AddComponent(new ImageControlRenderer())
                .AddComponent(new RectangleCollider())
                .AddComponent(new TouchGestures());
            this.entity.FindComponent<TouchGestures>().TouchPressed += (s, o) =>
            {
                if (this.Click != null)
                {
                    this.Click(this, EventArgs.Empty);
                }
            };
        }

        /// <summary>
        /// Occurs when the button is touched.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Gets or sets the text; a button has no font, so it is not drawn.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a border is wanted; none is drawn.
        /// </summary>
        public bool IsBorder { get; set; }

        /// <summary>
        /// Gets or sets the texture asset path.
        /// </summary>
        public string BackgroundImage
        {
            get { return this.ImageControl.ImagePath; }
            set { this.ImageControl.ImagePath = value; }
        }

        /// <summary>
        /// Gets the image control.
        /// </summary>
        internal ImageControl ImageControl
        {
            get { return (ImageControl)this.Control; }
        }
    }
}
