namespace WaveEngine.Adapter
{
    using Android.Content;
    using Android.Net;
    using global::System;
    using global::System.Linq;
    using WaveEngine.Common.Guide;

    /// <summary>
    /// Guide class
    /// </summary>
    public class Guide : IGuide
    {
        /// <summary>
        /// Adapter internal reference
        /// </summary>
        private Adapter adapter;
        
        /// <summary>
        /// A value indicating whether this game is in trial mode.
        /// </summary>
        /// <value><c>true</c> if this game is in trial mode; otherwise, <c>false</c>.</value>
        public bool IsTrialMode
        {
            // Always reports full mode. SimulateTrialMode has no effect on it.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether guide is visible and user interaction is required.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Simulate trial mode
        /// </summary>
        public bool SimulateTrialMode
        {
            // Always reports true, and values set are discarded.
            get
            {
                return true;
            }
            set
            { 
            }
        }

        /// <summary>
        /// Initializes a new instance of Guide.
        /// </summary>
        /// <param name="adapter">Adapter that contains the Device.</param>
        public Guide(Adapter adapter)
        {
            // Used only for its Context, when the browser is launched.
            this.adapter = adapter;
        }

        /// <summary>
        /// Shows the web browser.
        /// </summary>
        /// <param name="url">The URL.</param>
        public void ShowWebBrowser(global::System.Uri url)
        {
            //http://stackoverflow.com/questions/6669855/how-to-launch-browser-from-my-android-application
            var uri = Android.Net.Uri.Parse(url.ToString());
            // ACTION_VIEW lets the system choose the app that handles the URI.
            Intent intent = new Intent(Intent.ActionView, uri);

            // Started from the adapter's context. A non-activity context would need the new-task
            // flag on the intent.
            this.adapter.Context.StartActivity(intent);
        }

        /// <summary>
        /// Shows the marketplace.
        /// </summary>
        /// <param name="appId">The app identifier.</param>
        public void ShowMarketplace(string appId)
        {
        }

        /// <summary>
        /// Shows the keyboard.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="text">The text.</param>
        /// <param name="defaultText">The default text.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="state">The state.</param>
        /// <returns>Called as void.</returns>
        public IAsyncResult BeginShowKeyboardInput(string title, string text, string defaultText, AsyncCallback callback, object state)
        {
            // No keyboard is shown. Callers get null instead of an async result, and the callback
            // is never invoked.
            return null;
        }

        /// <summary>
        /// Ends the show keyboard.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>Keyboard data.</returns>
        public string EndShowKeyboardInput(IAsyncResult result)
        {
            // Always returns empty, whatever result is passed in.
            return string.Empty;
        }

        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="text">The text.</param>
        /// <returns>Result.</returns>
        public bool ShowMessageBox(string title, string text)
        {
            // No message box is shown. Always returns false.
            return false;
        }

        /// <summary>
        /// Begins message box.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="text">The text.</param>
        /// <param name="callback">The callback.</param>
        /// <returns>Message box.</returns>
        public IAsyncResult BeginShowMessageBox(string title, string text, AsyncCallback callback)
        {
            // No dialog is shown. Returns null, and the callback is never invoked.
            return null;
        }

        /// <summary>
        /// Ends the message box.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns>Messagebox result.</returns>
        public int? EndShowMessageBox(IAsyncResult result)
        {
            // Always null, meaning no button was chosen.
            return null;
        }

        /// <summary>
        /// Dispose the instance.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
