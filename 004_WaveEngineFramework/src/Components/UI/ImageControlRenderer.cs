using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Gestures;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.UI
{
    /// <summary>
    /// Draws the texture of the entity's image control stretched to its size; while the entity's
    /// touch gestures are touched, the pressed texture if there is one.
    /// </summary>
    internal class ImageControlRenderer : ControlRenderer
    {
        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The image control.
        /// </summary>
        [RequiredComponent]
        private ImageControl control;

        /// <summary>
        /// The touch gestures, or null.
        /// </summary>
        private TouchGestures gestures;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageControlRenderer"/> class.
        /// </summary>
        public ImageControlRenderer()
            : base("ImageControlRenderer" + instances++)
        {
        }

        /// <summary>
        /// Draws the texture.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        protected internal override void DrawBasicUnit(int parameter)
        {
            Vector2 position, scale;
            float opacity;
            this.GetScreenTransform(out position, out scale, out opacity);
            Texture2D texture = this.gestures != null && this.gestures.IsTouched && this.control.PressedTexture != null ? this.control.PressedTexture : this.control.Texture;
            scale = new Vector2(scale.X * this.control.Width / texture.Width, scale.Y * this.control.Height / texture.Height);
            this.spriteBatch.DrawVM(texture, position, null, Color.White * opacity, 0, Vector2.Zero, scale, SpriteEffects.None, this.control.Transform2D.DrawOrder);
        }

        /// <summary>
        /// Finds the touch gestures.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.gestures = this.Owner.FindComponent<TouchGestures>();
        }
    }
}
