using System;
using System.Collections.Generic;
using System.IO;
using WaveEngine.Common;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.Graphics2D
{
    /// <summary>
    /// A sprite atlas asset: a texture and its named regions. After the asset header the stream
    /// holds (little-endian, strings as BinaryWriter writes them): Int32 region count, then for each
    /// region String name and Int32 X, Y, Width, Height in pixels; then the texture as a texture
    /// asset holds it: Int32 width, Int32 height, Int32 pixel format, Int32 levels, and for each
    /// level Int32 byte count and the bytes.
    /// </summary>
    public class TextureAtlas : ILoadable<GraphicsDevice>
    {
        /// <summary>
        /// The regions by name.
        /// </summary>
        internal Dictionary<string, Rectangle> Regions = new Dictionary<string, Rectangle>();

        /// <summary>
        /// The texture.
        /// </summary>
        internal Texture2D Texture = new Texture2D();

        /// <summary>
        /// Gets or sets the asset path.
        /// </summary>
        public string AssetPath { get; set; }

        /// <summary>
        /// Gets the reader version.
        /// </summary>
        public Version ReaderVersion
        {
            get { return new Version(1, 0, 0, 0); }
        }

        /// <summary>
        /// Loads the regions, then the texture, which closes the stream.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device.</param>
        /// <param name="stream">The stream.</param>
        public void Load(GraphicsDevice graphicsDevice, Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                this.Regions.Add(reader.ReadString(), reader.ReadRectangle());
            }

            this.Texture.Load(graphicsDevice, stream);
        }

        /// <summary>
        /// Unloads the texture.
        /// </summary>
        public void Unload()
        {
            this.Texture.Unload();
        }
    }
}
