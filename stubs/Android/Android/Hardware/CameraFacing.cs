// Stands in for Xamarin.Android's Android.Hardware.CameraFacing: the side of the device a camera faces.
namespace Android.Hardware
{
    /// <summary>Camera sides.</summary>
    public enum CameraFacing
    {
        Back = 0,
        Front = 1
    }
}
