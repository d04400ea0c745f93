using OpenTK.Graphics.ES20;
using WaveEngine.Common.Graphics;

namespace WaveEngine.Adapter.Graphics
{
    /// <summary>
    /// Translations from engine values to OpenGL ES 2.0 ones.
    /// </summary>
    internal static class GLHelpers
    {
        /// <summary>
        /// Gets the GL draw mode of a primitive type.
        /// </summary>
        /// <param name="primitiveType">The primitive type.</param>
        /// <returns>GL_LINES for line lists, GL_TRIANGLES otherwise.</returns>
        public static All PrimitiveDrawMode(PrimitiveType primitiveType)
        {
            return primitiveType == PrimitiveType.LineList ? All.Lines : All.Triangles;
        }

        /// <summary>
        /// Binds a vertex array object. OpenGL ES 2.0 has none: attributes are set per draw by the
        /// active shader, so unbinding (0, the only value passed) has nothing to undo.
        /// </summary>
        /// <param name="vertexArray">The vertex array name.</param>
        public static void BindVertexArray(uint vertexArray)
        {
        }
    }
}
