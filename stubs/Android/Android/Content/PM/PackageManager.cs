// Stands in for Xamarin.Android's Android.Content.PM.PackageManager: what the device has and grants.
// The stand-in device has a camera, and the app holds the permissions it asks for.
namespace Android.Content.PM
{
    /// <summary>The device's features and the app's permissions.</summary>
    public class PackageManager
    {
        /// <summary>The camera feature.</summary>
        public const string FeatureCamera = "android.hardware.camera";

        /// <summary>Checks whether a package holds a permission.</summary>
        public Permission CheckPermission(string permName, string pkgName)
        {
            return Permission.Granted;
        }

        /// <summary>Checks whether the device has a feature.</summary>
        public bool HasSystemFeature(string name)
        {
            return name == FeatureCamera;
        }
    }
}
