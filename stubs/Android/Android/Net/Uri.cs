// Stands in for Xamarin.Android's Android.Net.Uri: a parsed URI.
namespace Android.Net
{
    /// <summary>A URI.</summary>
    public class Uri
    {
        private string text;

        private Uri(string text)
        {
            this.text = text;
        }

        /// <summary>Parses a URI.</summary>
        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        /// <summary>Returns the URI's text.</summary>
        public override string ToString()
        {
            return this.text;
        }
    }
}
