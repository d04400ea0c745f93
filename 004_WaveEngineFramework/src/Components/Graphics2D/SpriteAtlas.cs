using WaveEngine.Common.Math;
using WaveEngine.Framework;

namespace WaveEngine.Components.Graphics2D
{
    /// <summary>
    /// One named region of a sprite atlas, which a sprite atlas renderer draws.
    /// </summary>
    public class SpriteAtlas : Component
    {
        /// <summary>
        /// Number of sprite atlases created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The atlas asset path.
        /// </summary>
        private string atlasPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpriteAtlas"/> class.
        /// </summary>
        /// <param name="atlasPath">The atlas asset path.</param>
        /// <param name="textureName">The name of the region to draw.</param>
        public SpriteAtlas(string atlasPath, string textureName)
            : base("SpriteAtlas" + instances++)
        {
            this.atlasPath = atlasPath;
            this.TextureName = textureName;
        }

        /// <summary>
        /// Gets or sets the name of the region to draw.
        /// </summary>
        public string TextureName { get; set; }

        /// <summary>
        /// Gets the loaded atlas.
        /// </summary>
        internal TextureAtlas Atlas { get; private set; }

        /// <summary>
        /// Gets the region to draw.
        /// </summary>
        internal Rectangle SourceRectangle
        {
            get { return this.Atlas.Regions[this.TextureName]; }
        }

        /// <summary>
        /// Loads the atlas.
        /// </summary>
        protected override void Initialize()
        {
            this.Atlas = this.Assets.LoadAsset<TextureAtlas>(this.atlasPath);
        }
    }
}
