using System;

namespace WaveEngine.Common.Media
{
    /// <summary>
    /// A block of recorded data; only the first BytesRead bytes of Buffer are valid.
    /// </summary>
    public class MicrophoneDataEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MicrophoneDataEventArgs"/> class.
        /// </summary>
        public MicrophoneDataEventArgs(byte[] buffer, int bytesRead)
        {
            this.Buffer = buffer;
            this.BytesRead = bytesRead;
        }

        /// <summary>
        /// Gets the buffer.
        /// </summary>
        public byte[] Buffer { get; private set; }

        /// <summary>
        /// Gets the number of valid bytes.
        /// </summary>
        public int BytesRead { get; private set; }
    }
}
