using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.UI;

namespace WaveEngine.Components.UI
{
    /// <summary>
    /// Draws the text of the parent entity's text control, aligned in its width; the owner's
    /// origin, a fraction of the text size, is the point it scales about.
    /// </summary>
    internal class TextControlRenderer : ControlRenderer
    {
        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The owner's transform.
        /// </summary>
        [RequiredComponent]
        private Transform2D transform;

        /// <summary>
        /// The parent's text control.
        /// </summary>
        private TextControl control;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextControlRenderer"/> class.
        /// </summary>
        public TextControlRenderer()
            : base("TextControlRenderer" + instances++)
        {
        }

        /// <summary>
        /// Draws the text.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        protected internal override void DrawBasicUnit(int parameter)
        {
            Vector2 position, scale;
            float opacity;
            this.GetScreenTransform(out position, out scale, out opacity);
            Vector2 size = this.control.Font.MeasureString(this.control.Text);
            float free = this.control.Width > 0 ? this.control.Width - size.X : 0;
            position.X += this.control.TextAlignment == TextAlignment.Center ? free / 2 : this.control.TextAlignment == TextAlignment.Right ? free : 0;
            Vector2 origin = new Vector2(this.transform.Origin.X * size.X, this.transform.Origin.Y * size.Y);
            this.spriteBatch.DrawStringVM(this.control.Font, this.control.Text, position + origin, this.control.Foreground * opacity, 0, origin, scale, SpriteEffects.None, this.control.Transform2D.DrawOrder);
        }

        /// <summary>
        /// Finds the parent's text control.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.control = this.Owner.Parent.FindComponent<TextControl>();
        }
    }
}
