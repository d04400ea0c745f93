// Stands in for OpenTK's OpenTK.Graphics.GLVersion: the OpenGL ES version a view's context is made for.
namespace OpenTK.Graphics
{
    /// <summary>OpenGL ES context versions.</summary>
    public enum GLVersion
    {
        /// <summary>OpenGL ES 2.0.</summary>
        ES2 = 2
    }
}
