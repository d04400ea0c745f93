// Stands in for Xamarin.Android's Android.Content.Intent: a request to start an activity.
namespace Android.Content
{
    /// <summary>A request to start an activity.</summary>
    public class Intent
    {
        /// <summary>The action that shows data to the user.</summary>
        public const string ActionView = "android.intent.action.VIEW";

        /// <summary>Initializes a new instance of the <see cref="Intent"/> class for an action on a URI.</summary>
        public Intent(string action, Android.Net.Uri uri)
        {
            this.Action = action;
            this.Data = uri;
        }

        /// <summary>Gets the action.</summary>
        public string Action { get; private set; }

        /// <summary>Gets the URI the action applies to.</summary>
        public Android.Net.Uri Data { get; private set; }
    }
}
