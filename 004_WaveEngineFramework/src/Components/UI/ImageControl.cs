using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.UI;

namespace WaveEngine.Components.UI
{
    /// <summary>
    /// The control of an image or a button: its textures, drawn at its size.
    /// </summary>
    internal class ImageControl : Control
    {
        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageControl"/> class.
        /// </summary>
        /// <param name="imagePath">The texture asset path.</param>
        public ImageControl(string imagePath)
            : base("ImageControl" + instances++)
        {
            this.ImagePath = imagePath;
        }

        /// <summary>
        /// Gets or sets the texture asset path.
        /// </summary>
        public string ImagePath { get; set; }

        /// <summary>
        /// Gets or sets the asset path of the texture shown while touched, if any.
        /// </summary>
        public string PressedImagePath { get; set; }

        /// <summary>
        /// Gets the texture.
        /// </summary>
        public Texture2D Texture { get; private set; }

        /// <summary>
        /// Gets the texture shown while touched, or null.
        /// </summary>
        public Texture2D PressedTexture { get; private set; }

        /// <summary>
        /// Places the image and sets the transform's rectangle, which colliders read, to its size.
        /// </summary>
        /// <param name="finalSize">The area given to the image.</param>
        public override void Arrange(RectangleF finalSize)
        {
            base.Arrange(finalSize);
            this.Transform2D.Rectangle = new RectangleF(0, 0, this.Width, this.Height);
        }

        /// <summary>
        /// Loads the textures; an image without width or height takes the texture's.
        /// </summary>
        protected override void Initialize()
        {
            this.Texture = this.Assets.LoadAsset<Texture2D>(this.ImagePath);
            if (this.PressedImagePath != null)
            {
                this.PressedTexture = this.Assets.LoadAsset<Texture2D>(this.PressedImagePath);
            }

            this.Width = this.Width > 0 ? this.Width : this.Texture.Width;
            this.Height = this.Height > 0 ? this.Height : this.Texture.Height;
        }
    }
}
