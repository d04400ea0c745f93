using System;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Graphics2D
{
    /// <summary>
    /// Draws the entity's sprite atlas region at its transform, in virtual screen coordinates.
    /// </summary>
    public class SpriteAtlasRenderer : Drawable2D
    {
        /// <summary>
        /// The transform.
        /// </summary>
        [RequiredComponent]
        private Transform2D transform;

        /// <summary>
        /// The sprite atlas.
        /// </summary>
        [RequiredComponent]
        private SpriteAtlas spriteAtlas;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpriteAtlasRenderer"/> class.
        /// </summary>
        /// <param name="layerType">The layer type.</param>
        public SpriteAtlasRenderer(Type layerType)
            : base(layerType)
        {
        }

        /// <summary>
        /// Sets the transform's rectangle to the region size and queues the region.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(TimeSpan gameTime)
        {
            Rectangle source = this.spriteAtlas.SourceRectangle;
            this.transform.Rectangle = new RectangleF(0, 0, source.Width, source.Height);
            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws the region.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        protected internal override void DrawBasicUnit(int parameter)
        {
            SpriteRenderer.Draw(this.spriteBatch, this.transform, this.spriteAtlas.Atlas.Texture, this.spriteAtlas.SourceRectangle);
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">Whether it is disposing.</param>
        protected internal override void Dispose(bool disposing)
        {
        }
    }
}
