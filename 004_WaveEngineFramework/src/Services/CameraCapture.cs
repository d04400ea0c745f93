namespace WaveEngine.Framework.Services
{
    using System;
    using WaveEngine.Common;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Common.Media;

    /// <summary>
    /// Represents the video, picture source of the device and the capacity to record.
    /// </summary>
    public sealed class CameraCapture : UpdatableService
    {
        private ICameraCapture internalCameraCapture;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraCapture"/> class.
        /// </summary>
        /// <param name="cameraCapture">The interface camera capture.</param>
        internal CameraCapture(ICameraCapture cameraCapture)
        {
            this.internalCameraCapture = cameraCapture;
        }

        /// <summary>
        /// Gets the preview texture.
        /// </summary>
        /// <value>The preview texture.</value>
        /// <exception cref="System.NotImplementedException">Camera Capture not implemented</exception>
        public VideoTexture PreviewTexture
        {
            get
            {
                // A null platform implementation makes every member below throw, except
                // IsConnected and Update, which tolerate it.
                if (this.internalCameraCapture == null)
                {
                    throw new NotImplementedException("Camera Capture not implemented");
                }

                return this.internalCameraCapture.PreviewTexture;
            }
        }

        /// <summary>
        /// Gets the current state.
        /// </summary>
        /// <value>The current state.</value>
        /// <exception cref="System.NotImplementedException">Camera Capture not implemented</exception>
        public CameraCaptureState State
        {
            get
            {
                if (this.internalCameraCapture == null)
                {
                    throw new NotImplementedException("Camera Capture not implemented");
                }

                return this.internalCameraCapture.State;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is connected].
        /// </summary>
        /// <value><c>true</c> if [is connected]; otherwise, <c>false</c>.</value>
        public bool IsConnected
        {
            get
            {
                // Reports false instead of throwing when there is no platform implementation.
                return this.internalCameraCapture != null && this.internalCameraCapture.IsConnected;
            }
        }

        /// <summary>
        /// Start the video and picture source.
        /// </summary>
        /// <param name="cameraCaptureType">The camera capture type to be used.</param>
        /// <exception cref="System.NotImplementedException">Camera Capture not implemented</exception>
        public void Start(CameraCaptureType cameraCaptureType)
        {
            if (this.internalCameraCapture == null)
            {
                throw new NotImplementedException("Camera Capture not implemented");
            }

            this.internalCameraCapture.Start(cameraCaptureType);
        }

        /// <summary>
        /// Stops the video and picture source.
        /// </summary>
        /// <exception cref="System.NotImplementedException">Camera Capture not implemented</exception>
        public void Stop()
        {
            if (this.internalCameraCapture == null)
            {
                throw new NotImplementedException("Camera Capture not implemented");
            }

            this.internalCameraCapture.Stop();
        }

        /// <summary>
        /// Starts recording the video source.
        /// </summary>
        /// <param name="videoFilePath">The file to record.</param>
        /// <exception cref="System.NotImplementedException">Camera Capture not implemented</exception>
        public void StartRecording(string videoFilePath)
        {
            if (this.internalCameraCapture == null)
            {
                throw new NotImplementedException("Camera Capture not implemented");
            }

            this.internalCameraCapture.StartRecording(videoFilePath);
        }

        /// <summary>
        /// Stops the recording the video source.
        /// </summary>
        /// <returns>The file path.</returns>
        /// <exception cref="System.NotImplementedException">Camera Capture not implemented</exception>
        public string StopRecording()
        {
            if (this.internalCameraCapture == null)
            {
                throw new NotImplementedException("Camera Capture not implemented");
            }

            return this.internalCameraCapture.StopRecording();
        }

        /// <summary>
        /// Updates the service using the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update(TimeSpan gameTime)
        {
            // Update is driven every frame by the service loop, so it skips silently instead of
            // throwing.
            if (this.internalCameraCapture != null)
            {
                this.internalCameraCapture.Update(gameTime);
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
        }
    }
}
