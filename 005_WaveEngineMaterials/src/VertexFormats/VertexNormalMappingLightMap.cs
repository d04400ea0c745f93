using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Materials.VertexFormats
{
    /// <summary>
    /// VertexFormat for Mapping normal with a light map texture coordinate.
    /// </summary>
    public struct VertexNormalMappingLightMap : IBasicVertex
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
        /// The binormal
        /// </summary>
        public Vector3 Binormal;

        /// <summary>
        /// The tangent.
        /// </summary>
        public Vector3 Tangent;

        /// <summary>
        /// The texture coordinate
        /// </summary>
        public Vector2 TexCoord;

        /// <summary>
        /// The light map texture coordinate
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
        /// Initializes the <see cref="VertexNormalMappingLightMap" /> struct.
        /// </summary>
        static VertexNormalMappingLightMap()
        {
            // The layout of VertexNormalMapping plus the light map coordinate at 56, a 64-byte vertex.
            VertexElementProperties[] elements = new VertexElementProperties[]
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElementProperties(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElementProperties(24, VertexElementFormat.Vector3, VertexElementUsage.Binormal, 0),
                new VertexElementProperties(36, VertexElementFormat.Vector3, VertexElementUsage.Tangent, 0),
                new VertexElementProperties(48, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
                new VertexElementProperties(56, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 1)
            };

            VertexFormat = new VertexBufferFormat(elements);
        }
    }
}
