using WaveEngine.Common.Graphics;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.UI;

namespace WaveEngine.Components.UI
{
    /// <summary>
    /// A text in a font; it is drawn by a child entity named "TextEntity".
    /// </summary>
    public class TextBlock : UIBase
    {
        /// <summary>
        /// Number of text blocks created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextBlock"/> class.
        /// </summary>
        public TextBlock()
            : this("TextBlock" + instances)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextBlock"/> class.
        /// </summary>
        /// <param name="name">The entity name.</param>
        public TextBlock(string name)
            : base(name, new TextControl())
        {
            instances++;
            this.entity.AddChild(new Entity("TextEntity")
                .AddComponent(new Transform2D())
                .AddComponent(new TextControlRenderer()));
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text
        {
            get { return this.TextControl.Text; }
            set { this.TextControl.Text = value; }
        }

        /// <summary>
        /// Gets or sets the font asset path.
        /// </summary>
        public string FontPath
        {
            get { return this.TextControl.FontPath; }
            set { this.TextControl.FontPath = value; }
        }

        /// <summary>
        /// Gets or sets the text colour.
        /// </summary>
        public Color Foreground
        {
            get { return this.TextControl.Foreground; }
            set { this.TextControl.Foreground = value; }
        }

        /// <summary>
        /// Gets or sets the alignment of the text within the width.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get { return this.TextControl.TextAlignment; }
            set { this.TextControl.TextAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the opacity.
        /// </summary>
        public float Opacity
        {
            get { return this.entity.FindComponent<Transform2D>().Opacity; }
            set { this.entity.FindComponent<Transform2D>().Opacity = value; }
        }

        /// <summary>
        /// Gets the text control.
        /// </summary>
        private TextControl TextControl
        {
            get { return (TextControl)this.Control; }
        }
    }
}
