// Stands in for OpenTK's OpenTK.Graphics.ES10.GL: the two OpenGL ES 1.x entry points the camera
// capture calls. They act on the same context as the ES 2.0 stand-in.
namespace OpenTK.Graphics.ES10
{
    /// <summary>OpenGL ES 1.x entry points.</summary>
    public static class GL
    {
        /// <summary>glGenTextures.</summary>
        public static void GenTextures(int n, int[] textures)
        {
            ES20.GL.GenTextures(n, textures);
        }

        /// <summary>glBindTexture.</summary>
        public static void BindTexture(All target, int texture)
        {
            ES20.GL.BindTexture((ES20.All)target, texture);
        }
    }
}
