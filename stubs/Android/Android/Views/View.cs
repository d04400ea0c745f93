// Stands in for Xamarin.Android's Android.Views.View: something an activity shows.
using Android.Content;

namespace Android.Views
{
    /// <summary>A view on the screen.</summary>
    public class View
    {
        /// <summary>Initializes a new instance of the <see cref="View"/> class for a context.</summary>
        public View(Context context)
        {
        }
    }
}
