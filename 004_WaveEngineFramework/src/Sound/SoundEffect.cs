using System;
using System.IO;
using WaveEngine.Common;
using WaveEngine.Common.Media;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Sound
{
    /// <summary>
    /// A sound asset. The file is the package header (Int32 0x4B5057, this type's name and
    /// version, Boolean false: 53 bytes) followed by the sound as the device's sound pool plays
    /// it. Load reads none of it: the sound manager opens the asset by its path and skips the
    /// header itself.
    /// </summary>
    public class SoundEffect : SoundBase, ILoadable<SoundPlayer>
    {
        /// <summary>
        /// The sound player that holds the sound.
        /// </summary>
        private SoundPlayer soundPlayer;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundEffect"/> class, to be loaded.
        /// </summary>
        public SoundEffect()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundEffect"/> class for a sound the
        /// platform already holds.
        /// </summary>
        /// <param name="soundPlayer">The sound player.</param>
        /// <param name="soundHandle">The platform's handle of the sound.</param>
        public SoundEffect(SoundPlayer soundPlayer, uint soundHandle)
        {
            this.soundPlayer = soundPlayer;
            this.SoundHandle = soundHandle;
        }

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
        /// Hands the sound asset to the platform's sound manager.
        /// </summary>
        /// <param name="soundPlayer">The sound player.</param>
        /// <param name="stream">The sound data after the header.</param>
        public void Load(SoundPlayer soundPlayer, Stream stream)
        {
            this.soundPlayer = soundPlayer;
            this.Path = this.AssetPath;
            soundPlayer.Sounds.UploadSound(this);
        }

        /// <summary>
        /// Releases the sound from the platform.
        /// </summary>
        public void Unload()
        {
            this.soundPlayer.Sounds.DestroySound(this);
        }
    }
}
