namespace WaveEngine.Common.Media
{
    /// <summary>
    /// PCM format of a WAV file.
    /// </summary>
    public class WavFormat
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WavFormat"/> class.
        /// </summary>
        public WavFormat(int sampleRate, int bitsPerSample, int channels)
        {
            this.SampleRate = sampleRate;
            this.BitsPerSample = bitsPerSample;
            this.Channels = channels;
        }

        /// <summary>
        /// Gets the samples per second.
        /// </summary>
        public int SampleRate { get; private set; }

        /// <summary>
        /// Gets the bits per sample.
        /// </summary>
        public int BitsPerSample { get; private set; }

        /// <summary>
        /// Gets the number of channels.
        /// </summary>
        public int Channels { get; private set; }

        /// <summary>
        /// Gets the bytes of one sample frame, all channels.
        /// </summary>
        public int BlockAlign
        {
            get
            {
                return this.Channels * this.BitsPerSample / 8;
            }
        }

        /// <summary>
        /// Gets the bytes per second, e.g. 44100 Hz, 16 bits, mono gives 88200.
        /// </summary>
        public int AverageBytesPerSecond
        {
            get
            {
                return this.SampleRate * this.BlockAlign;
            }
        }
    }
}
