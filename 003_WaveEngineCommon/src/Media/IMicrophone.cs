using System;

namespace WaveEngine.Common.Media
{
    /// <summary>
    /// Records sound from the microphone into a storage file.
    /// </summary>
    public interface IMicrophone : IDisposable
    {
        /// <summary>
        /// Raised with each block of recorded data.
        /// </summary>
        event EventHandler<MicrophoneDataEventArgs> DataAvailable;

        /// <summary>
        /// Gets a value indicating whether the microphone is recording.
        /// </summary>
        bool IsRecording { get; }

        /// <summary>
        /// Gets a value indicating whether the device has a microphone.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets the path of the file being recorded.
        /// </summary>
        string RecordSoundPath { get; }

        /// <summary>
        /// Gets the sound handle of the last recording.
        /// </summary>
        uint CurrentSoundHandle { get; }

        /// <summary>
        /// Starts recording into the file.
        /// </summary>
        void Start(string recordSoundPath);

        /// <summary>
        /// Stops recording.
        /// </summary>
        void Stop();
    }
}
