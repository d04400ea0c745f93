using System;
using System.IO;
using System.Reflection;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.IO;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Diagnostic
{
    /// <summary>
    /// A panel of diagnostic text drawn over the scenes on a dark background.
    /// </summary>
    public abstract class DiagnosticComponent
    {
        /// <summary>
        /// Where the panel is drawn.
        /// </summary>
        protected Vector2 position;

        /// <summary>
        /// The size of the text, as last drawn.
        /// </summary>
        protected Vector2 size;

        /// <summary>
        /// The text to draw.
        /// </summary>
        protected string text;

        /// <summary>
        /// The font: the placeholder embedded in this assembly, one 6x8 cell that every character
        /// draws.
        /// </summary>
        protected SpriteFont font;

        /// <summary>
        /// The graphics device.
        /// </summary>
        private GraphicsDevice graphics;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticComponent"/> class.
        /// </summary>
        /// <param name="graphics">The graphics device.</param>
        internal DiagnosticComponent(GraphicsDevice graphics)
        {
            this.graphics = graphics;
            this.text = string.Empty;
        }

        /// <summary>
        /// Loads the font.
        /// </summary>
        internal virtual void Initialize()
        {
            byte[] data = ResourceLoader.GetEmbeddedResourceData(Assembly.GetAssembly(this.GetType()), "WaveEngineOUYA.Framework.Diagnostic.DiagnosticFont.bin");
            this.font = new SpriteFont();
            this.font.Load(this.graphics, new MemoryStream(data));
        }

        /// <summary>
        /// Updates the panel.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        public virtual void Update(TimeSpan gameTime)
        {
        }

        /// <summary>
        /// Measures the text and draws the background behind it.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        /// <param name="gameTime">The elapsed time.</param>
        public virtual void Draw(SpriteBatch spriteBatch, TimeSpan gameTime)
        {
            this.size = this.font.MeasureString(this.text);
            spriteBatch.Draw(Diagnostics.WhitePixel, this.position, null, new Color(0, 0, 0, 160), 0f, Vector2.Zero, this.size, SpriteEffects.None, 0f);
        }
    }
}
