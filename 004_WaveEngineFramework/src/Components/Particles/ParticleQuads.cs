using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;

namespace WaveEngine.Components.Particles
{
    /// <summary>
    /// The textured, coloured quads of a particle renderer, drawn in one call.
    /// </summary>
    internal sealed class ParticleQuads
    {
        /// <summary>
        /// The vertices, four a quad.
        /// </summary>
        private VertexPositionColorTexture[] vertices = new VertexPositionColorTexture[0];

        /// <summary>
        /// The vertex buffer.
        /// </summary>
        private DynamicVertexBuffer vertexBuffer;

        /// <summary>
        /// The index buffer, two triangles a quad.
        /// </summary>
        private IndexBuffer indexBuffer;

        /// <summary>
        /// Gets the number of quads.
        /// </summary>
        internal int Count { get; private set; }

        /// <summary>
        /// Empties the quads and makes room for a number of them.
        /// </summary>
        /// <param name="capacity">The largest number of quads.</param>
        internal void Reset(int capacity)
        {
            this.Count = 0;
            if (this.vertices.Length != capacity * 4)
            {
                this.vertices = new VertexPositionColorTexture[capacity * 4];
                this.vertexBuffer = new DynamicVertexBuffer(VertexPositionColorTexture.VertexFormat);
                var indices = new ushort[capacity * 6];
                for (int i = 0; i < indices.Length; i++)
                {
                    indices[i] = (ushort)(((i / 6) * 4) + new[] { 0, 1, 2, 0, 2, 3 }[i % 6]);
                }

                this.indexBuffer = new IndexBuffer(indices);
            }
        }

        /// <summary>
        /// Adds a quad of a particle.
        /// </summary>
        /// <param name="center">The centre.</param>
        /// <param name="right">Half the quad's width, along it.</param>
        /// <param name="up">Half the quad's height, along it.</param>
        /// <param name="color">The colour.</param>
        internal void Add(Vector3 center, Vector3 right, Vector3 up, Color color)
        {
            int i = this.Count++ * 4;
            this.vertices[i] = new VertexPositionColorTexture(center - right + up, color, new Vector2(0, 0));
            this.vertices[i + 1] = new VertexPositionColorTexture(center + right + up, color, new Vector2(1, 0));
            this.vertices[i + 2] = new VertexPositionColorTexture(center + right - up, color, new Vector2(1, 1));
            this.vertices[i + 3] = new VertexPositionColorTexture(center - right - up, color, new Vector2(0, 1));
        }

        /// <summary>
        /// Draws the quads with a material, their positions taken as world positions.
        /// </summary>
        /// <param name="material">The material.</param>
        /// <param name="renderManager">The render manager.</param>
        internal void Draw(Material material, RenderManager renderManager)
        {
            GraphicsDevice graphicsDevice = WaveServices.GraphicsDevice;
            material.Matrices.World = Matrix.Identity;
            material.Apply(renderManager);
            this.vertexBuffer.SetData(this.vertices, this.Count * 4);

            // Straight to the device: the service skips binding the buffer it bound last, which
            // would keep last frame's quads.
            graphicsDevice.Graphics.BindVertexBuffer(this.vertexBuffer);
            if (!this.indexBuffer.Bound)
            {
                graphicsDevice.BindIndexBuffer(this.indexBuffer);
            }

            graphicsDevice.DrawVertexBuffer(this.Count * 4, this.Count * 2, PrimitiveType.TrinagleList, this.vertexBuffer, this.indexBuffer);
        }
    }
}
