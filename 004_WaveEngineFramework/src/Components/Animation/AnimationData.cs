using System;
using System.Collections.Generic;
using System.IO;
using WaveEngine.Common;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.Animation
{
    /// <summary>
    /// An animation asset: named clips and their lengths. After the asset header the stream holds
    /// (little-endian, strings as BinaryWriter writes them): Int32 clip count, then for each clip
    /// String name and Single length in seconds.
    /// </summary>
    public class AnimationData : ILoadable<GraphicsDevice>
    {
        /// <summary>
        /// The clip lengths by name.
        /// </summary>
        internal Dictionary<string, TimeSpan> Clips = new Dictionary<string, TimeSpan>();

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
        /// Loads the clips.
        /// </summary>
        /// <param name="graphicsDevice">The graphics device (not used).</param>
        /// <param name="stream">The stream.</param>
        public void Load(GraphicsDevice graphicsDevice, Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    this.Clips.Add(reader.ReadString(), TimeSpan.FromSeconds(reader.ReadSingle()));
                }
            }
        }

        /// <summary>
        /// Unloads the clips.
        /// </summary>
        public void Unload()
        {
            this.Clips.Clear();
        }
    }
}
