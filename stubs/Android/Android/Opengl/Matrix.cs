// Stands in for Xamarin.Android's Android.Opengl.Matrix: 4x4 matrix helpers over float arrays.
namespace Android.Opengl
{
    /// <summary>Matrix helpers.</summary>
    public class Matrix
    {
        /// <summary>Writes the identity matrix at an offset.</summary>
        public static void SetIdentityM(float[] sm, int smOffset)
        {
            for (int i = 0; i < 16; i++)
            {
                sm[smOffset + i] = i % 5 == 0 ? 1f : 0f;
            }
        }
    }
}
