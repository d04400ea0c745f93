// Stands in for Xamarin.Android's Android.Util.DisplayMetrics: the size of a display.
namespace Android.Util
{
    /// <summary>A display's size.</summary>
    public class DisplayMetrics
    {
        /// <summary>Gets or sets the width in pixels.</summary>
        public int WidthPixels { get; set; }

        /// <summary>Gets or sets the height in pixels.</summary>
        public int HeightPixels { get; set; }
    }
}
