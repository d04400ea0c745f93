// Stands in for Xamarin.Android's Android.Views.Display: the device's screen, a 1280x720 television in
// its natural rotation, as the OUYA console drives it.
using Android.Util;

namespace Android.Views
{
    /// <summary>A display.</summary>
    public class Display
    {
        /// <summary>Gets the rotation from the natural orientation, in quarter turns (0 to 3).</summary>
        public int Orientation
        {
            get { return 0; }
        }

        /// <summary>Fills in the display's size.</summary>
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            outMetrics.WidthPixels = 1280;
            outMetrics.HeightPixels = 720;
        }
    }
}
