namespace WaveEngine.Common.Media
{
    /// <summary>
    /// A sound file and the handle it gets when loaded.
    /// </summary>
    public class SoundBase
    {
        /// <summary>
        /// Gets or sets the path of the sound.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the samples per second.
        /// </summary>
        public int SampleRate { get; set; }

        /// <summary>
        /// Gets or sets the bits per sample.
        /// </summary>
        public int BitsPerSample { get; set; }

        /// <summary>
        /// Gets or sets the number of channels.
        /// </summary>
        public int Channels { get; set; }

        /// <summary>
        /// Gets or sets the handle the sound manager gave the sound.
        /// </summary>
        public uint SoundHandle { get; set; }
    }
}
