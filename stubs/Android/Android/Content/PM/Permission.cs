// Stands in for Xamarin.Android's Android.Content.PM.Permission: whether a permission is granted.
namespace Android.Content.PM
{
    /// <summary>Result of a permission check.</summary>
    public enum Permission
    {
        /// <summary>Granted.</summary>
        Granted = 0
    }
}
