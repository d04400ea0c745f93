using System;
using System.IO;
using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// A cube texture asset of six square RGBA faces. After the package header it reads Int32
    /// size (the side of each face), then for each face in the order +X, -X, +Y, -Y, +Z, -Z an
    /// Int32 byte count and that many bytes of R8G8B8A8 pixels, row by row.
    /// </summary>
    public class TextureCube : Texture, ILoadable<GraphicsDevice>
    {
        /// <summary>
        /// The graphics device that holds the texture.
        /// </summary>
        private GraphicsDevice graphics;

        /// <summary>
        /// Gets or sets the asset path.
        /// </summary>
        public string AssetPath { get; set; }

        /// <summary>
        /// Gets the version of the layout this class reads.
        /// </summary>
        public Version ReaderVersion
        {
            get { return new Version(1, 0, 0, 0); }
        }

        /// <summary>
        /// Reads the faces and uploads them.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device.</param>
        /// <param name="stream">The asset data after the package header.</param>
        public void Load(GraphicsDevice graphicsDevice, Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                this.graphics = graphicsDevice;
                this.Type = TextureType.Cube;
                this.Width = this.Height = reader.ReadInt32();
                this.Levels = 1;
                this.Data = new byte[6][][];
                for (int i = 0; i < 6; i++)
                {
                    this.Data[i] = new byte[][] { reader.ReadBytes(reader.ReadInt32()) };
                }

                graphicsDevice.Textures.UploadTexture(this);
            }
        }

        /// <summary>
        /// Releases the texture from the graphics card.
        /// </summary>
        public override void Unload()
        {
            this.graphics.Textures.DestroyTexture(this);
        }

        /// <summary>
        /// Cube faces are not read back.
        /// </summary>
        /// <returns>Never returns.</returns>
        public override Color[] GetData()
        {
            throw new NotSupportedException("Cube textures are not read back.");
        }
    }
}
