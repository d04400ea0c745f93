using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Diagnostic
{
    /// <summary>
    /// Shows the frames drawn in the last second, at the top left.
    /// </summary>
    public sealed class FpsCounter : DiagnosticComponent
    {
        /// <summary>
        /// Time since the count started.
        /// </summary>
        private TimeSpan elapsed;

        /// <summary>
        /// Frames drawn since the count started.
        /// </summary>
        private int frames;

        /// <summary>
        /// Initializes a new instance of the <see cref="FpsCounter"/> class.
        /// </summary>
        /// <param name="graphics">The graphics device.</param>
        internal FpsCounter(GraphicsDevice graphics)
            : base(graphics)
        {
            this.position = new Vector2(10, 10);
        }

        /// <summary>
        /// Takes the count once a second.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        public override void Update(TimeSpan gameTime)
        {
            this.elapsed += gameTime;
            if (this.elapsed >= TimeSpan.FromSeconds(1))
            {
                this.text = "FPS: " + this.frames;
                this.frames = 0;
                this.elapsed -= TimeSpan.FromSeconds(1);
            }
        }

        /// <summary>
        /// Draws the count.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        /// <param name="gameTime">The elapsed time.</param>
        public override void Draw(SpriteBatch spriteBatch, TimeSpan gameTime)
        {
            this.frames++;
            base.Draw(spriteBatch, gameTime);
            spriteBatch.DrawString(this.font, this.text, this.position, Color.White);
        }
    }
}
