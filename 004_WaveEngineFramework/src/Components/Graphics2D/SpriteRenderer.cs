using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Graphics2D
{
    /// <summary>
    /// Draws the entity's sprite at its transform, in virtual screen coordinates.
    /// </summary>
    public class SpriteRenderer : Drawable2D
    {
        /// <summary>
        /// The transform.
        /// </summary>
        [RequiredComponent]
        private Transform2D transform;

        /// <summary>
        /// The sprite.
        /// </summary>
        [RequiredComponent]
        private Sprite sprite;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpriteRenderer"/> class.
        /// </summary>
        /// <param name="layerType">The layer type.</param>
        public SpriteRenderer(Type layerType)
            : base(layerType)
        {
        }

        /// <summary>
        /// Sets the transform's rectangle to the texture size and queues the sprite.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Draw(TimeSpan gameTime)
        {
            this.transform.Rectangle = new RectangleF(0, 0, this.sprite.Texture.Width, this.sprite.Texture.Height);
            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws the sprite.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        protected internal override void DrawBasicUnit(int parameter)
        {
            SpriteRenderer.Draw(this.spriteBatch, this.transform, this.sprite.Texture, null);
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">Whether it is disposing.</param>
        protected internal override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Draws a texture, or a region of it, at a transform: its origin is a fraction of the size.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        /// <param name="transform">The transform.</param>
        /// <param name="texture">The texture.</param>
        /// <param name="source">The region, or null for the whole texture.</param>
        internal static void Draw(SpriteBatch spriteBatch, Transform2D transform, Texture texture, Rectangle? source)
        {
            Vector2 origin = new Vector2(transform.Origin.X * transform.Rectangle.Width, transform.Origin.Y * transform.Rectangle.Height);
            spriteBatch.DrawVM(texture, new Vector2(transform.X, transform.Y), source, Color.White * transform.Opacity, transform.Rotation, origin, new Vector2(transform.XScale, transform.YScale), SpriteEffects.None, transform.DrawOrder);
        }
    }
}
