using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Materials.VertexFormats
{
    /// <summary>
    /// VertexFormat with position, normal and two texture coordinates.
    /// </summary>
    public struct VertexPositionNormalDualTexture : IBasicVertex
    {
        /// <summary>
        /// The position
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// The normal.
        /// </summary>
        public Vector3 Normal;

        /// <summary>
        /// The texture coordinate
        /// </summary>
        public Vector2 TexCoord;

        /// <summary>
        /// The second texture coordinate
        /// </summary>
        public Vector2 TexCoord2;

        /// <summary>
        /// The default vertex format
        /// </summary>
        public static readonly VertexBufferFormat VertexFormat;

        /// <summary>
        /// Gets the vertex format.
        /// </summary>
        /// <value>
        /// The vertex format.
        /// </value>
        VertexBufferFormat IBasicVertex.VertexFormat
        {
            get { return VertexFormat; }
        }

        /// <summary>
        /// Initializes the <see cref="VertexPositionNormalDualTexture" /> struct.
        /// </summary>
        static VertexPositionNormalDualTexture()
        {
            // Offsets 0, 12, 24 and 32 give a 40-byte vertex.
            VertexElementProperties[] elements = new VertexElementProperties[]
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElementProperties(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElementProperties(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
                new VertexElementProperties(32, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 1)
            };

            VertexFormat = new VertexBufferFormat(elements);
        }
    }
}
