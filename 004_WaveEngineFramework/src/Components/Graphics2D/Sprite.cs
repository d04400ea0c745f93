using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Graphics2D
{
    /// <summary>
    /// The texture a sprite renderer draws.
    /// </summary>
    public class Sprite : Component
    {
        /// <summary>
        /// Number of sprites created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The texture asset path.
        /// </summary>
        private string texturePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="Sprite"/> class.
        /// </summary>
        /// <param name="texturePath">The texture asset path.</param>
        public Sprite(string texturePath)
            : base("Sprite" + instances++)
        {
            this.texturePath = texturePath;
        }

        /// <summary>
        /// Gets the loaded texture.
        /// </summary>
        internal Texture2D Texture { get; private set; }

        /// <summary>
        /// Loads the texture.
        /// </summary>
        protected override void Initialize()
        {
            this.Texture = this.Assets.LoadAsset<Texture2D>(this.texturePath);
        }
    }
}
