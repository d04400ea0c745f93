// Stands in for Xamarin.Android's Java.Nio namespace, which the adapter imports but calls nothing from.
namespace Java.Nio
{
    /// <summary>A buffer of primitive values (nothing of it is used).</summary>
    public abstract class Buffer
    {
    }
}
