// Stands in for Xamarin.Android's Android.OS.Build: the identity of the device's system. The stand-in
// device runs Android 4.1 (API level 16), as the OUYA console does.
namespace Android.OS
{
    /// <summary>Information about the device's build.</summary>
    public static class Build
    {
        /// <summary>Gets the device's serial number.</summary>
        public static string Serial
        {
            get { return "OUYA0STANDIN"; }
        }

        /// <summary>Version of the system.</summary>
        public static class VERSION
        {
            /// <summary>Gets the API level.</summary>
            public static BuildVersionCodes SdkInt
            {
                get { return BuildVersionCodes.JellyBean; }
            }

            /// <summary>Gets the user-visible version.</summary>
            public static string Release
            {
                get { return "4.1.2"; }
            }
        }
    }
}
