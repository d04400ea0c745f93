using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Diagnostic
{
    /// <summary>
    /// Shows the render counters of the last frame under the frame counter.
    /// </summary>
    public sealed class Labels : DiagnosticComponent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Labels"/> class.
        /// </summary>
        /// <param name="graphics">The graphics device.</param>
        internal Labels(GraphicsDevice graphics)
            : base(graphics)
        {
            this.position = new Vector2(10, 40);
        }

        /// <summary>
        /// Draws the counters.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        /// <param name="gameTime">The elapsed time.</param>
        public override void Draw(SpriteBatch spriteBatch, TimeSpan gameTime)
        {
            this.text = string.Format(
                "Draw calls: {0}\nBatched: {1}\nVisible meshes: {2}\nCulled: {3}",
                Diagnostics.CallDraw,
                Diagnostics.Batched,
                Diagnostics.VisibleMeshes,
                Diagnostics.Culled);
            base.Draw(spriteBatch, gameTime);
            spriteBatch.DrawString(this.font, this.text, this.position, Color.White);
        }
    }
}
