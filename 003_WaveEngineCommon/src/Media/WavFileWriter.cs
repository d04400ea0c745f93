using System;
using System.IO;
using System.Text;

namespace WaveEngine.Common.Media
{
    /// <summary>
    /// Writes PCM data as a WAV file: a 44-byte RIFF header, then the data. The sizes in the
    /// header are filled in by Dispose, which also closes the stream.
    /// </summary>
    public class WavFileWriter : IDisposable
    {
        private const int HeaderSize = 44;

        private readonly BinaryWriter writer;

        /// <summary>
        /// Initializes a new instance of the <see cref="WavFileWriter"/> class and writes the header.
        /// </summary>
        public WavFileWriter(Stream stream, WavFormat format)
        {
            this.writer = new BinaryWriter(stream);
            this.writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            this.writer.Write(0);
            this.writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            this.writer.Write(16);
            this.writer.Write((short)1);
            this.writer.Write((short)format.Channels);
            this.writer.Write(format.SampleRate);
            this.writer.Write(format.AverageBytesPerSecond);
            this.writer.Write((short)format.BlockAlign);
            this.writer.Write((short)format.BitsPerSample);
            this.writer.Write(Encoding.ASCII.GetBytes("data"));
            this.writer.Write(0);
        }

        /// <summary>
        /// Gets the number of data bytes written so far.
        /// </summary>
        public long Length { get; private set; }

        /// <summary>
        /// Appends data.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            this.writer.Write(buffer, offset, count);
            this.Length += count;
        }

        /// <summary>
        /// Writes the RIFF and data sizes into the header and closes the stream.
        /// </summary>
        public void Dispose()
        {
            this.writer.Seek(4, SeekOrigin.Begin);
            this.writer.Write((int)(HeaderSize - 8 + this.Length));
            this.writer.Seek(HeaderSize - 4, SeekOrigin.Begin);
            this.writer.Write((int)this.Length);
            this.writer.Dispose();
        }
    }
}
