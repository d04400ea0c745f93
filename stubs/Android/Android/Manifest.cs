// Stands in for Xamarin.Android's Android.Manifest: the names of the permissions an app declares.
namespace Android
{
    /// <summary>Manifest constants.</summary>
    public static class Manifest
    {
        /// <summary>Permission names.</summary>
        public static class Permission
        {
            /// <summary>Use of the camera.</summary>
            public const string Camera = "android.permission.CAMERA";
        }
    }
}
