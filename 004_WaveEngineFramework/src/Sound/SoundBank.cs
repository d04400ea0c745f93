using System;
using WaveEngine.Common.Media;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Sound
{
    /// <summary>
    /// A group of sounds that play through the <see cref="SoundPlayer"/>, with a cap on how
    /// many of them play at once.
    /// </summary>
    public class SoundBank
    {
        /// <summary>
        /// Number of banks created, used for the ids.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundBank"/> class.
        /// </summary>
        public SoundBank()
        {
            this.BankId = ++instances;
            this.MaxConcurrentSounds = int.MaxValue;
        }

        /// <summary>
        /// Raised when the bank is destroyed.
        /// </summary>
        public event EventHandler OnDestroy;

        /// <summary>
        /// Gets the unique id of the bank.
        /// </summary>
        public int BankId { get; private set; }

        /// <summary>
        /// Gets or sets the number of its sounds playing.
        /// </summary>
        public int SoundCount { get; set; }

        /// <summary>
        /// Gets or sets how many of its sounds may play at once.
        /// </summary>
        public int MaxConcurrentSounds { get; set; }

        /// <summary>
        /// Adds a sound whose data is loaded when it first plays.
        /// </summary>
        /// <param name="sound">The sound.</param>
        public void AddWithoutLoad(SoundInfo sound)
        {
            sound.BankId = this.BankId;
        }

        /// <summary>
        /// Creates an instance of one of its sounds, loading it from the global assets on first
        /// use.
        /// </summary>
        /// <param name="sound">The sound.</param>
        /// <returns>The instance, or null when the cap is reached.</returns>
        public SoundInstance CreateSoundInstance(SoundInfo sound)
        {
            if (this.SoundCount >= this.MaxConcurrentSounds)
            {
                return null;
            }

            if (sound.SoundEffect == null)
            {
                sound.SoundEffect = WaveServices.Assets.Global.LoadAsset<SoundEffect>(sound.Path);
            }

            SoundInstance instance = WaveServices.SoundPlayer.Sounds.CreateInstance(sound.SoundEffect);
            instance.BankId = this.BankId;
            this.SoundCount++;
            return instance;
        }
    }
}
