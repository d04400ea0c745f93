// Stands in for Xamarin.Android's Android.Views.Surface: a surface a media player draws its frames into.
using Android.Graphics;

namespace Android.Views
{
    /// <summary>A drawing surface over a surface texture.</summary>
    public class Surface
    {
        /// <summary>Initializes a new instance of the <see cref="Surface"/> class.</summary>
        public Surface(SurfaceTexture surfaceTexture)
        {
            this.SurfaceTexture = surfaceTexture;
        }

        internal SurfaceTexture SurfaceTexture { get; private set; }

        /// <summary>Releases the surface; whoever it was handed to keeps drawing into the texture.</summary>
        public void Release()
        {
        }
    }
}
