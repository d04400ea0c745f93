// Stands in for Xamarin.Android's Android.Content.Context: the app as the device installed it. Its
// assets are the files under the folder given when it is created; its private files live under
// <temp>/<package name>/files.
using System.IO;
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    /// <summary>The app's access to its assets, its files and the package manager.</summary>
    public class Context
    {
        /// <summary>Initializes a new instance of the <see cref="Context"/> class: the app <paramref name="packageName"/> installed with the assets under <paramref name="assetsFolder"/>.</summary>
        public Context(string packageName, string assetsFolder)
        {
            this.PackageName = packageName;
            this.Assets = new AssetManager(assetsFolder);
            this.FilesDir = new Java.IO.File(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), packageName, "files")).FullName);
            this.PackageManager = new PackageManager();
        }

        /// <summary>Initializes a new instance of the <see cref="Context"/> class whose base context is attached later.</summary>
        protected Context()
        {
        }

        /// <summary>Gets the app's assets.</summary>
        public AssetManager Assets { get; private set; }

        /// <summary>Gets the folder of the app's private files.</summary>
        public Java.IO.File FilesDir { get; private set; }

        /// <summary>Gets the app's package name.</summary>
        public string PackageName { get; private set; }

        /// <summary>Gets the package manager.</summary>
        public PackageManager PackageManager { get; private set; }

        /// <summary>Starts another app's activity; the stand-in device has no other apps, so nothing starts.</summary>
        public void StartActivity(Intent intent)
        {
        }

        /// <summary>Takes on the app context's assets, files and package.</summary>
        protected void AttachBaseContext(Context baseContext)
        {
            this.PackageName = baseContext.PackageName;
            this.Assets = baseContext.Assets;
            this.FilesDir = baseContext.FilesDir;
            this.PackageManager = baseContext.PackageManager;
        }
    }
}
