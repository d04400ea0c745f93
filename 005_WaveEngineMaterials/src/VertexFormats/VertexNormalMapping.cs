using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Materials.VertexFormats
{
    /// <summary>
    /// VertexFormat for Mapping normal.
    /// </summary>
    public struct VertexNormalMapping : IBasicVertex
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
            // This returns the shared static format, built once in the static constructor.
            get { return VertexFormat; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VertexNormalMapping" /> struct.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="normal">The normal</param>
        /// <param name="binormal">The binormal</param>
        /// <param name="tangent">The tangent</param>
        /// <param name="texCoord">The texture coordinate</param>
        public VertexNormalMapping(Vector3 position, Vector3 normal, Vector3 binormal, Vector3 tangent, Vector2 texCoord)
        {
            this.Position = position;
            this.Normal = normal;
            this.Binormal = binormal;
            this.Tangent = tangent;
            this.TexCoord = texCoord;
        }

        /// <summary>
        /// Initializes the <see cref="VertexNormalMapping" /> struct.
        /// </summary>
        static VertexNormalMapping()
        {
            // The offsets follow the field sizes: the three 12-byte Vector3 fields after Position
            // start at 12, 24 and 36, and TexCoord at 48, giving a 56-byte vertex. Changing a
            // field's order or type means changing these offsets too.
            VertexElementProperties[] elements = new VertexElementProperties[]
            {
                new VertexElementProperties(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                new VertexElementProperties(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                new VertexElementProperties(24, VertexElementFormat.Vector3, VertexElementUsage.Binormal, 0),
                new VertexElementProperties(36, VertexElementFormat.Vector3, VertexElementUsage.Tangent, 0),
                new VertexElementProperties(48, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0)
            };

            VertexFormat = new VertexBufferFormat(elements);
        }
    }
}
