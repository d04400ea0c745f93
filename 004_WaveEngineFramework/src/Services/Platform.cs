using System;
using WaveEngine.Common;
using WaveEngine.Common.System;

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// Provide access to all individual content platfrom provides and device capabilities of the current game platform.
    /// </summary>
    public sealed class Platform : Service
    {
        internal TimeSpan GameTime;

        /// <summary>
        /// The associated IAdapter 
        /// </summary>
        private readonly IAdapter adapter;

        /// <summary>
        /// The application
        /// </summary>
        private readonly IApplication application;

        /// <summary>
        /// Sets a value indicating whether the advertising is visible.
        /// </summary>
        /// <value><c>true</c> if the advertising is visible; otherwise, <c>false</c>.</value>
        public bool AdvertisingVisible
        {
            set
            {
                // This is write-only. The value goes straight to the adapter and nothing is kept
                // here.
                this.adapter.AdvertisementVisible = value;
            }
        }

        /// <summary>
        /// Returns true if on trial mode.
        /// </summary>
        /// <value>true if on trial mode; otherwise, <c>false</c>.</value>
        public bool IsTrialMode
        {
            get
            {
                // Read from the adapter's guide on every access and never cached.
                return this.adapter.Guide.IsTrialMode;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the screen is visible.
        /// </summary>
        /// <value><c>true</c> if the screen is visible; otherwise, <c>false</c>.</value>
        public bool IsVisible
        {
            get
            {
                return this.adapter.Guide.IsVisible;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to simulate trial mode.
        /// </summary>
        /// <value><c>true</c> if simulate trial mode; otherwise, <c>false</c>.</value>
        public bool SimulateTrialMode
        {
            get
            {
                return this.adapter.Guide.SimulateTrialMode;
            }

            set
            {
                this.adapter.Guide.SimulateTrialMode = value;
            }
        }

        /// <summary>
        /// Gets the screen width.
        /// </summary>
        public int ScreenWidth
        {
            get
            {
                // Read from the adapter on every access, so it follows resolution or orientation
                // changes the adapter reports.
                return this.adapter.Width;
            }
        }

        /// <summary>
        /// Gets the screen height.
        /// </summary>
        public int ScreenHeight
        {
            get
            {
                return this.adapter.Height;
            }
        }

        /// <summary>
        /// Gets the aspect ratio of the screen.
        /// </summary>
        public float AspectRatio
        {
            get
            {
                // The division is done in float so it does not truncate to an integer. Example:
                // 1920 x 1080 gives about 1.778. A height of 0 gives infinity or NaN instead of an
                // exception.
                return (float)this.adapter.Width / (float)this.adapter.Height;
            }
        }

        /// <summary>
        /// Gets the adapter's type.
        /// </summary>
        public AdapterType AdapterType
        {
            get
            {
                return this.adapter.AdapterType;
            }
        }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        public string AppVersion
        {
            get
            {
                return this.adapter.AppVersion;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has exited.
        /// </summary>
        public bool HasExited
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the application platform.
        /// </summary>
        public string PlatformName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the device's operating system.
        /// </summary>
        public string OperatingSystem
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the device unique id.
        /// </summary>
        public string DeviceUniqueId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the platform profile.
        /// </summary>
        public Profile PlatformProfile
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Platform"/> class.
        /// </summary>
        /// <param name="application">The associated application.</param>
        /// <exception cref="System.ArgumentNullException">adapter.</exception>
        internal Platform(IApplication application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("adapter");
            }

            // PlatformName, OperatingSystem and DeviceUniqueId are read once here. Unlike the
            // screen size, they do not follow later changes in the adapter.
            this.adapter = application.Adapter;
            this.application = application;
            this.PlatformName = this.adapter.Platform;
            // The profile is always HiDef. Nothing in this class ever changes it.
            this.PlatformProfile = Profile.HiDef;
            this.OperatingSystem = this.adapter.OperatingSystem;
            this.DeviceUniqueId = this.adapter.DeviceUniqueID;
        }

        /// <summary>
        /// Exits this application.
        /// </summary>
        public void Exit()
        {
            // The flag is set before services are disposed, so code running during disposal can
            // see that the game is exiting. Services are disposed before the application itself
            // exits.
            this.HasExited = true;
            WaveServices.DisposeServices();
            this.application.Exit();
        }

        /// <summary>
        /// Shows the web browser.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <exception cref="System.ArgumentNullException">url is required.</exception>
        public void ShowWebBrowser(Uri url)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }

            // Any exception from the guide is swallowed. The caller cannot tell whether the
            // browser opened.
            try
            {
                this.adapter.Guide.ShowWebBrowser(url);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Shows the marketplace.
        /// </summary>
        /// <param name="appId">The application id.</param>
        /// <exception cref="System.ArgumentNullException">appId is null or empty.</exception>
        public void ShowMarketplace(string appId)
        {
            // An empty id is also reported as ArgumentNullException.
            if (string.IsNullOrEmpty(appId))
            {
                throw new ArgumentNullException("appId");
            }

            // As with the browser, failures from the guide are swallowed.
            try
            {
                this.adapter.Guide.ShowMarketplace(appId);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Begins the show keyboard input.
        /// </summary>
        /// <param name="title">Sets the heading text.</param>
        /// <param name="text">Sets the description.</param>
        /// <param name="defaultText">Sets the user input field.</param>
        /// <param name="callback">Sets the method to be called when the async operation is completed.</param>
        /// <param name="state">Sets a user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult.</returns>
        public IAsyncResult BeginShowKeyboardInput(string title, string text, string defaultText, AsyncCallback callback, object state)
        {
            // This follows the IAsyncResult pattern: pass the returned result to
            // EndShowKeyboardInput to get the entered text.
            return this.adapter.Guide.BeginShowKeyboardInput(title, text, defaultText, callback, state);
        }

        /// <summary>
        /// Ends the show keyboard input.
        /// </summary>
        /// <param name="result">The IAsyncResult from the BeginShowKeyboardInput method.</param>
        /// <returns>The asynchronous result of the keyboard.</returns>
        public string EndShowKeyboardInput(IAsyncResult result)
        {
            return this.adapter.Guide.EndShowKeyboardInput(result);
        }

        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="title">Sets the title.</param>
        /// <param name="text">Sets the message.</param>
        /// <returns>true if 'Ok' was pressed; otherwise, false.</returns>
        public bool ShowMessageBox(string title, string text)
        {
            // The return value comes straight from the guide. Whether this call blocks depends on
            // the adapter.
            return this.adapter.Guide.ShowMessageBox(title, text);
        }

        /// <summary>
        /// Starts the stopwatch.
        /// </summary>
        /// <returns>A stopwatch instance.</returns>
        public IStopwatch StartStopwatch()
        {
            return this.adapter.System.StartStopwatch();
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
        }

        /// <summary>
        /// All the different platform profiles.
        /// </summary>
        public enum Profile
        {
            /// <summary>
            /// Reach profile. Normally for mobiles.
            /// </summary>
            Reach = 0,

            /// <summary>
            /// HiDef profile. Normally for desktops and consoles.
            /// </summary>
            HiDef = 1,
        }
    }
}
