// Stands in for Xamarin.Android's Android.Media.AudioRecord: the device's microphone. It records silence,
// handed out at the pace of real time.
using System;
using System.Threading;

namespace Android.Media
{
    /// <summary>A recorder of the microphone.</summary>
    public class AudioRecord : IDisposable
    {
        private int bytesPerSecond;

        /// <summary>Initializes a new instance of the <see cref="AudioRecord"/> class for mono 16-bit PCM.</summary>
        public AudioRecord(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes)
        {
            this.bytesPerSecond = sampleRateInHz * 2;
            this.RecordingState = RecordState.Stopped;
        }

        /// <summary>Gets whether it records.</summary>
        public RecordState RecordingState { get; private set; }

        /// <summary>Gets the smallest buffer to record with: a tenth of a second of mono 16-bit PCM.</summary>
        public static int GetMinBufferSize(int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat)
        {
            return sampleRateInHz / 10 * 2;
        }

        /// <summary>Starts recording.</summary>
        public void StartRecording()
        {
            this.RecordingState = RecordState.Recording;
        }

        /// <summary>Stops recording.</summary>
        public void Stop()
        {
            this.RecordingState = RecordState.Stopped;
        }

        /// <summary>Reads recorded audio, waiting as long as it takes to record: silence while recording, nothing once stopped.</summary>
        public int Read(byte[] audioData, int offsetInBytes, int sizeInBytes)
        {
            if (this.RecordingState != RecordState.Recording)
            {
                return 0;
            }

            Thread.Sleep(sizeInBytes * 1000 / this.bytesPerSecond);
            Array.Clear(audioData, offsetInBytes, sizeInBytes);
            return sizeInBytes;
        }

        /// <summary>Releases the recorder's resources.</summary>
        public void Release()
        {
            this.RecordingState = RecordState.Stopped;
        }

        /// <summary>Releases the recorder.</summary>
        public void Dispose()
        {
            this.RecordingState = RecordState.Stopped;
        }
    }
}
