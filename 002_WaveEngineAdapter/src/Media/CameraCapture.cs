namespace WaveEngine.Adapter.Media
{
    using Android.Content;
    using Android.Content.PM;
    using Android.Hardware;
    using Android.Graphics;
    using Android.OS;
    using Java.IO;
    using OpenTK.Graphics.ES10;
    using global::System;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Common.Math;
    using WaveEngine.Common.Media;
    using Android.Media;
    using Matrix = WaveEngine.Common.Math.Matrix;

    /// <summary>
    /// CameraCapture class IMplementation
    /// </summary>
    public class CameraCapture : ICameraCapture
	{
        /// <summary>
        /// The GL_TEXTURE_EXTERNAL_OES texture target.
        /// </summary>
        private const All TextureExternalOes = (All)0x8D65;

        /// <summary>
        /// The adapter
        /// </summary>
        private Adapter adapter;

        /// <summary>
        /// The camera
        /// </summary>
        private Android.Hardware.Camera camera;

        /// <summary>
        /// Has camera and permission
        /// </summary>
        private bool hasCameraAndPermission;

        /// <summary>
        /// Gets the preview texture.
        /// </summary>
        /// <value>
        /// The preview texture.
        /// </value>
        public VideoTexture PreviewTexture { get; private set; }

        /// <summary>
        /// Gets the state of the capture.
        /// </summary>
        /// <value>
        /// The state of the capture.
        /// </value>
        public CameraCaptureState State { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        public bool IsConnected
        {
            // The camera is connected only if the camera permission was granted and the device
            // reports a camera feature, both checked once at construction.
            get
            {
                return this.hasCameraAndPermission;
            }
        }

        /// <summary>
        /// The surface texture
        /// </summary>
        private SurfaceTexture surfaceTexture;

        /// <summary>
        /// The update surface
        /// </summary>
        private bool updateSurface;

        /// <summary>
        /// Is the texture initialized
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// The text coord transform matrix
        /// </summary>
        private Matrix textCoordTransform;

        /// <summary>
        /// The st matrix
        /// </summary>
        private float[] stMatrix;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraCapture" /> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
		public CameraCapture(Adapter adapter)
		{
			// Construction does no GL work; the GL texture and surface texture are made on the
			// first Start.
			this.adapter = adapter;
			this.isInitialized = false;
			this.updateSurface = false;
			this.State = CameraCaptureState.Stopped;

            stMatrix = new float[16];
		    textCoordTransform = Matrix.Identity;

			string permissions = Android.Manifest.Permission.Camera;
			string packageName = this.adapter.Context.PackageName;

			// Both the manifest permission and the hardware feature must be present; otherwise
			// Start throws.
			if ((this.adapter.Context.PackageManager.CheckPermission(permissions, packageName) == Permission.Granted) && 
			    (this.adapter.Context.PackageManager.HasSystemFeature(PackageManager.FeatureCamera)))
			{
				this.hasCameraAndPermission = true;
			}
			else
			{
				this.hasCameraAndPermission = false;
			}

			// The preview texture object exists from the start, but its handle and size stay unset
			// until Start.
			this.PreviewTexture = new VideoTexture();
			this.PreviewTexture.Levels = 1;
			this.PreviewTexture.Type = TextureType.Camera;
		}

        /// <summary>
        /// Starts the specified camera type.
        /// </summary>
        /// <param name="cameraType">Type of the camera.</param>
		public void Start(CameraCaptureType cameraType)
		{
			// Calling Start without camera or permission throws instead of returning.
			if (!this.hasCameraAndPermission)
			{
				throw new UnauthorizedAccessException("Camera access Denied. Try adding permission in Manifest");
			}
			
			// Start does nothing when the camera is already capturing.
			if (this.State == CameraCaptureState.Stopped)
			{
				if (!this.isInitialized)
				{
				    // Initialize runs GL calls, so the first Start must happen on the thread that
				    // owns the GL context.
				    this.Initialize();
				}

				int cameraId = this.GetCameraId(cameraType);

				this.camera = Android.Hardware.Camera.Open(cameraId);
                // The preview goes to the surface texture bound to the external texture, not to a
                // view.
                this.camera.SetPreviewTexture(surfaceTexture);

                // Width and height come from the camera's current preview size and are set before
                // the preview starts.
                this.PreviewTexture.Width = this.camera.GetParameters().PreviewSize.Width;
                this.PreviewTexture.Height = this.camera.GetParameters().PreviewSize.Height;

			    this.camera.StartPreview();

			    this.State = CameraCaptureState.Capturing;
			}
		}

		/// <summary>
		/// Stops this instance.
		/// </summary>
		public void Stop()
		{
		    // Stop does nothing when the camera is already stopped.
		    if (this.State == CameraCaptureState.Stopped)
		    {
		        return;
		    }
		
			if (this.State == CameraCaptureState.Recording)
			{
                this.StopRecording();
			}

		    // The preview target is detached before stopping the preview and releasing the camera;
		    // after this the camera field is null until the next Start.
		    camera.SetPreviewTexture(null);
            camera.StopPreview();
            camera.Release();
            this.camera = null;

		    this.State = CameraCaptureState.Stopped;
		}

		/// <summary>
		/// Converts the type of the capture to camera facing.
		/// </summary>
		/// <param name="captureType">The acapture type.</param>
		/// <returns>A <see cref="CameraFacing"/> instance in order to determine the type of the camera device.</returns>
		private CameraFacing CaptureTypeToCameraFacing(CameraCaptureType captureType)
		{
			// Any type other than Front selects the back camera.
			switch (captureType)
			{
				case CameraCaptureType.Back:
					return CameraFacing.Back;

				case CameraCaptureType.Front:
					return CameraFacing.Front;

				default:
					return CameraFacing.Back;
			}
		}

		/// <summary>
		/// Starts the recording.
		/// </summary>
		/// <param name="videoFilePath">The video file path.</param>
        public void StartRecording(string videoFilePath)
		{
            throw new NotSupportedException("Video recording is not supported.");
		}

        /// <summary>
        /// Stops the recording.
        /// </summary>
        /// <returns>The video recorded file</returns>
        public string StopRecording()
		{
            throw new NotSupportedException("Video recording is not supported.");
		}

        /// <summary>
        /// Updates the texture.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void Update(TimeSpan gameTime)
        {
            // A frame is copied into the texture only after the surface texture has reported that
            // one is ready.
            if (this.updateSurface)
            {
                try
                {
                    // UpdateTexImage must run on the GL thread. The flag is cleared first, so a
                    // frame that arrives meanwhile sets it again; a failure sets it back, so the
                    // next Update tries again.
                    this.updateSurface = false;
                    this.surfaceTexture.UpdateTexImage();

                    this.surfaceTexture.GetTransformMatrix(stMatrix);

                    // The surface texture's 4x4 transform is turned into an engine matrix with Y
                    // flipped and given to the preview texture.
                    Matrix.ToEngineFlippedYMatrix(ref textCoordTransform, stMatrix);

                    PreviewTexture.TextCoordTransform = textCoordTransform;
                }
                catch (Exception)
                {
                    this.updateSurface = true;
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
		void IDisposable.Dispose()
		{
			this.Stop();
			if (this.isInitialized)
			{
				this.surfaceTexture.Release();
			}
		}

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            int[] textures = new int[1];
            // One texture name is created and bound to the external OES target, which camera
            // frames need.
            OpenTK.Graphics.ES10.GL.GenTextures(1, textures);
            int textureId = textures[0];
            OpenTK.Graphics.ES10.GL.BindTexture(TextureExternalOes, textureId);
            this.PreviewTexture.TextureHandle = (uint)textureId;

            this.surfaceTexture = new SurfaceTexture(textureId);
            // FrameAvailable may fire on another thread; it only sets a flag that Update reads.
            this.surfaceTexture.FrameAvailable += (object s, SurfaceTexture.FrameAvailableEventArgs e) =>
            {
                updateSurface = true;
            };

            this.isInitialized = true;
        }

        /// <summary>
        /// Gets the camera id.
        /// </summary>
        /// <param name="cameraType">Type of the camera.</param>
        /// <returns>The id of the camera facing the requested side, or 0 if there is none.</returns>
        private int GetCameraId(CameraCaptureType cameraType)
        {
            // The first camera facing the requested side is chosen; if none matches, camera 0 is
            // used.
            CameraFacing facing = CaptureTypeToCameraFacing(cameraType);
            Android.Hardware.Camera.CameraInfo camInfo = new Android.Hardware.Camera.CameraInfo();
            for (int i = 0, count = Android.Hardware.Camera.NumberOfCameras; i < count; ++i)
            {
                Android.Hardware.Camera.GetCameraInfo(i, camInfo);

                if (camInfo.Facing == facing)
                {
                    return i;
                }
            }

            // Default
            return 0;
        }
	}
}
