using System;
using WaveEngine.Common.Graphics;

namespace WaveEngine.Common.Media
{
    /// <summary>
    /// Camera preview and recording.
    /// </summary>
    public interface ICameraCapture : IDisposable
    {
        /// <summary>
        /// Gets the texture the preview is drawn into.
        /// </summary>
        VideoTexture PreviewTexture { get; }

        /// <summary>
        /// Gets the capture state.
        /// </summary>
        CameraCaptureState State { get; }

        /// <summary>
        /// Gets a value indicating whether the device has a camera.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Starts the preview of the given camera.
        /// </summary>
        void Start(CameraCaptureType cameraType);

        /// <summary>
        /// Stops the preview.
        /// </summary>
        void Stop();

        /// <summary>
        /// Starts recording into the file.
        /// </summary>
        void StartRecording(string videoFilePath);

        /// <summary>
        /// Stops recording and returns the file recorded.
        /// </summary>
        string StopRecording();

        /// <summary>
        /// Updates the preview texture.
        /// </summary>
        void Update(TimeSpan gameTime);
    }
}
