using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.UI;

namespace WaveEngine.Components.UI
{
    /// <summary>
    /// The control of a text block: its text and font, and its size from them.
    /// </summary>
    internal class TextControl : Control
    {
        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextControl"/> class.
        /// </summary>
        public TextControl()
            : base("TextControl" + instances++)
        {
            this.Text = string.Empty;
            this.Foreground = Color.White;
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the font asset path.
        /// </summary>
        public string FontPath { get; set; }

        /// <summary>
        /// Gets or sets the text colour.
        /// </summary>
        public Color Foreground { get; set; }

        /// <summary>
        /// Gets or sets the alignment of the text within the width.
        /// </summary>
        public TextAlignment TextAlignment { get; set; }

        /// <summary>
        /// Gets the loaded font.
        /// </summary>
        public SpriteFont Font { get; private set; }

        /// <summary>
        /// Measures the text with the font, where no width or height is given.
        /// </summary>
        /// <param name="availableSize">The size available.</param>
        public override void Measure(Vector2 availableSize)
        {
            Vector2 size = this.Font.MeasureString(this.Text);
            this.DesiredSize = new Vector2(
                (this.Width > 0 ? this.Width : size.X) + this.Margin.Left + this.Margin.Right,
                (this.Height > 0 ? this.Height : size.Y) + this.Margin.Top + this.Margin.Bottom);
        }

        /// <summary>
        /// Loads the font.
        /// </summary>
        protected override void Initialize()
        {
            this.Font = this.Assets.LoadAsset<SpriteFont>(this.FontPath);
        }
    }
}
