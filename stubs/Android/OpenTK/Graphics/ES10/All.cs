// Stands in for OpenTK's OpenTK.Graphics.ES10.All: the OpenGL ES 1.x enumerants. The adapter names
// none of them; it casts its own value (GL_TEXTURE_EXTERNAL_OES) to this type.
namespace OpenTK.Graphics.ES10
{
    /// <summary>OpenGL ES 1.x enumerants.</summary>
    public enum All
    {
    }
}
