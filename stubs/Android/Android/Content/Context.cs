// Stands in for Xamarin.Android's Android.Content.Context: the app as the device installed it. Its
// assets are the files under the folder given when it is created; its private files live under
// <temp>/<package name>/files. As Mono on Android keeps an app's isolated storage in
// <files>/.config/.isolated-storage, that folder links to this process's .NET isolated store.
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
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

            var store = new DirectoryInfo(Path.Combine(this.FilesDir.Path, ".config", ".isolated-storage"));
            if (store.LinkTarget != null)
            {
                store.Delete();
            }

            store.Parent.Create();
            object root = typeof(IsolatedStorageFile).GetProperty("RootDirectory", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(IsolatedStorageFile.GetUserStoreForApplication());
            Directory.CreateSymbolicLink(store.FullName, (string)root);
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

        /// <summary>Gets the intent of the last activity asked to start.</summary>
        public Intent StartedIntent { get; private set; }

        /// <summary>Starts another app's activity; the stand-in device has no other apps, so it only keeps the intent.</summary>
        public void StartActivity(Intent intent)
        {
            this.StartedIntent = intent;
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
