namespace WaveEngine.Framework.Sound
{
    /// <summary>
    /// Describes a sound asset; its data is loaded the first time it plays.
    /// </summary>
    public class SoundInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoundInfo"/> class.
        /// </summary>
        /// <param name="path">The path of the sound asset.</param>
        public SoundInfo(string path)
        {
            this.Path = path;
        }

        /// <summary>
        /// Gets the path of the sound asset.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Gets the id of the bank the sound was added to.
        /// </summary>
        public int BankId { get; internal set; }

        /// <summary>
        /// Gets or sets the loaded sound.
        /// </summary>
        public SoundEffect SoundEffect { get; set; }
    }
}
