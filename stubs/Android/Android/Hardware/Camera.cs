// Stands in for Xamarin.Android's Android.Hardware.Camera. The stand-in device has one back camera
// whose 640x480 preview sends a blank frame to its preview texture when it starts.
using Android.Graphics;

namespace Android.Hardware
{
    /// <summary>A camera of the device.</summary>
    public class Camera
    {
        private SurfaceTexture previewTexture;

        private Camera()
        {
        }

        /// <summary>Gets the number of cameras.</summary>
        public static int NumberOfCameras
        {
            get { return 1; }
        }

        /// <summary>Opens a camera.</summary>
        public static Camera Open(int cameraId)
        {
            return new Camera();
        }

        /// <summary>Describes a camera.</summary>
        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
        {
            cameraInfo.Facing = CameraFacing.Back;
        }

        /// <summary>Sets (or, with null, clears) the texture the preview goes to.</summary>
        public void SetPreviewTexture(SurfaceTexture surfaceTexture)
        {
            this.previewTexture = surfaceTexture;
        }

        /// <summary>Gets the camera's settings.</summary>
        public Parameters GetParameters()
        {
            return new Parameters();
        }

        /// <summary>Starts the preview.</summary>
        public void StartPreview()
        {
            this.previewTexture?.QueueFrame();
        }

        /// <summary>Stops the preview.</summary>
        public void StopPreview()
        {
        }

        /// <summary>Releases the camera.</summary>
        public void Release()
        {
        }

        /// <summary>Facts about a camera.</summary>
        public class CameraInfo
        {
            /// <summary>Gets or sets the side the camera faces.</summary>
            public CameraFacing Facing { get; set; }
        }

        /// <summary>A camera's settings.</summary>
        public class Parameters
        {
            /// <summary>Gets the preview size.</summary>
            public Size PreviewSize
            {
                get { return new Size(640, 480); }
            }
        }

        /// <summary>A picture size.</summary>
        public class Size
        {
            /// <summary>Initializes a new instance of the <see cref="Size"/> class.</summary>
            public Size(int width, int height)
            {
                this.Width = width;
                this.Height = height;
            }

            /// <summary>Gets the width.</summary>
            public int Width { get; private set; }

            /// <summary>Gets the height.</summary>
            public int Height { get; private set; }
        }
    }
}
