namespace WaveEngine.Adapter.Media
{
    using global::System;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Common.Media;
    
    /// <summary>
	/// Lazy Implementation of a camera capture
	/// </summary>
    public class LazyCameraCapture : ICameraCapture
	{
        /// <summary>
        /// The camera capture
        /// </summary>
        private CameraCapture cameraCapture;

        /// <summary>
        /// The adapter
        /// </summary>
        private Adapter adapter;
        
        /// <summary>
        /// Gets the camera capture.
        /// </summary>
        /// <value>
        /// The camera capture.
        /// </value>
        private CameraCapture CameraCapture
		{
			// The real camera capture is built on first access, and every member except Update
			// goes through this getter, so it throws on unsupported devices.
			get
			{
				if (!this.IsCameraSupported)
				{
					throw new InvalidOperationException("Camera Capture is not supported on this device. Android API Level >= 14 needed.");
				}
				
				if (this.cameraCapture == null)
				{
					this.cameraCapture = new CameraCapture(this.adapter);
				}
				
				return this.cameraCapture;
			}
		}

        /// <summary>
        /// Gets a value indicating whether this instance is camera supported.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is camera supported; otherwise, <c>false</c>.
        /// </value>
		private bool IsCameraSupported
		{
			get
			{
				// The check requires API level 11 or higher, although the message text says 14.
				return this.adapter.AndroidApiLevel >= 11;
			}
		}

        /// <summary>
        /// Gets the state of the capture.
        /// </summary>
        /// <value>
        /// The state of the capture.
        /// </value>
		public CameraCaptureState State
		{
			get { return this.CameraCapture.State; }
		}

        /// <summary>
        /// Gets the preview texture.
        /// </summary>
        /// <value>
        /// The preview texture.
        /// </value>
        public VideoTexture PreviewTexture
		{
			get
			{
			    return this.CameraCapture.PreviewTexture;
			}
		}

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        public bool IsConnected
        {
            get
            {
                // On a supported device, reading IsConnected creates the camera capture.
                return this.IsCameraSupported && this.CameraCapture.IsConnected;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LazyCameraCapture" /> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public LazyCameraCapture(Adapter adapter)
		{
			this.adapter = adapter;
		}

        /// <summary>
        /// Starts the specified camera type.
        /// </summary>
        /// <param name="cameraType">Type of the camera.</param>
		public void Start(CameraCaptureType cameraType)
		{
            this.CameraCapture.Start(cameraType);
		}

        /// <summary>
        /// Stops this instance.
        /// </summary>
		public void Stop()
		{
		    this.CameraCapture.Stop();
		}

        /// <summary>
        /// Starts the recording.
        /// </summary>
        /// <param name="videoFilePath">The video file path.</param>
        public void StartRecording(string videoFilePath)
        {
            this.CameraCapture.StartRecording(videoFilePath);
        }

        /// <summary>
        /// Stops the recording.
        /// </summary>
        /// <returns>The video recorded file</returns>
        public string StopRecording()
        {
            return this.CameraCapture.StopRecording();
        }

        /// <summary>
        /// Updates the texture.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void Update(TimeSpan gameTime)
        {
            // Update never creates the capture; it only forwards after some other member has done
            // so.
            if (this.cameraCapture != null)
            {
                this.CameraCapture.Update(gameTime);
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
		void IDisposable.Dispose()
		{
			if (this.cameraCapture != null)
			{
				((IDisposable)this.cameraCapture).Dispose();
			}
		}
	}
}
