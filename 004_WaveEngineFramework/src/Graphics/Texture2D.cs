using System;
using System.IO;
using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// A flat texture asset. After the package header it reads Int32 width, Int32 height,
    /// Int32 PixelFormat, Int32 level count, then for each mipmap level, largest first, an
    /// Int32 byte count and that many bytes of pixels, row by row.
    /// </summary>
    public class Texture2D : Texture, ILoadable<GraphicsDevice>
    {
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
        /// Gets or sets the graphics device that holds the texture.
        /// </summary>
        internal GraphicsDevice Graphics { get; set; }

        /// <summary>
        /// Reads the texture and uploads it.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device.</param>
        /// <param name="stream">The asset data after the package header.</param>
        public void Load(GraphicsDevice graphicsDevice, Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                this.Graphics = graphicsDevice;
                this.Width = reader.ReadInt32();
                this.Height = reader.ReadInt32();
                this.Format = (PixelFormat)reader.ReadInt32();
                this.Levels = reader.ReadInt32();
                this.Data = new byte[1][][];
                this.Data[0] = new byte[this.Levels][];
                for (int i = 0; i < this.Levels; i++)
                {
                    this.Data[0][i] = reader.ReadBytes(reader.ReadInt32());
                }

                graphicsDevice.Textures.UploadTexture(this);
            }
        }

        /// <summary>
        /// Releases the texture from the graphics card.
        /// </summary>
        public override void Unload()
        {
            this.Graphics.Textures.DestroyTexture(this);
        }

        /// <summary>
        /// Reads the pixels back.
        /// </summary>
        /// <returns>The pixels, row by row.</returns>
        public override Color[] GetData()
        {
            return this.Graphics.Textures.GetData(this);
        }
    }
}
