using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// The graphics device: clearing, sprite batches and vertex buffer drawing.
    /// </summary>
    public interface IGraphics
    {
        /// <summary>
        /// Gets the texture manager.
        /// </summary>
        ITextureManager TextureManager { get; }

        /// <summary>
        /// Gets the shader manager.
        /// </summary>
        IShaderManager ShaderManager { get; }

        /// <summary>
        /// Gets the render target manager.
        /// </summary>
        IRenderTargetManager RenderTargetManager { get; }

        /// <summary>
        /// Gets the render state.
        /// </summary>
        IRenderState RenderState { get; }

        /// <summary>
        /// Gets a value indicating whether video textures can be drawn.
        /// </summary>
        bool HasVideoSupport { get; }

        /// <summary>
        /// Clears the buffers named by flags.
        /// </summary>
        void Clear(ref Color color, ClearFlags flags, float depth);

        /// <summary>
        /// Begins a sprite batch.
        /// </summary>
        void Begin(BlendMode blend, DepthMode depth);

        /// <summary>
        /// Begins a sprite batch.
        /// </summary>
        void Begin(BlendMode blend);

        /// <summary>
        /// Begins a sprite batch.
        /// </summary>
        void Begin();

        /// <summary>
        /// Queues a sprite into a destination rectangle given as X, Y, width, height.
        /// </summary>
        void Draw(Texture texture, ref Vector4 destinationRectangle, ref Rectangle? sourceRectangle, ref Color color, float rotation, ref Vector2 origin, SpriteEffects effects, float layerDepth);

        /// <summary>
        /// Queues a sprite at a position with a scale per axis.
        /// </summary>
        void Draw(Texture texture, ref Vector2 position, ref Rectangle? sourceRectangle, ref Color color, float rotation, ref Vector2 origin, ref Vector2 scale, SpriteEffects effects, float layerDepth);

        /// <summary>
        /// Queues a sprite at a position with one scale.
        /// </summary>
        void Draw(Texture texture, ref Vector2 position, ref Rectangle? sourceRectangle, ref Color color, float rotation, ref Vector2 origin, float scale, SpriteEffects effects, float layerDepth);

        /// <summary>
        /// Draws the queued sprites and ends the batch.
        /// </summary>
        void End();

        /// <summary>
        /// Draws indexed primitives.
        /// </summary>
        void DrawVertexBuffer(int numVertices, int primitiveCount, PrimitiveType primitiveType, VertexBuffer vertexBuffer, IndexBuffer indexBuffer);

        /// <summary>
        /// Draws indexed primitives from the given offsets.
        /// </summary>
        void DrawVertexBuffer(int numVertices, int primitiveCount, PrimitiveType primitiveType, VertexBuffer vertexBuffer, int vertexOffset, IndexBuffer indexBuffer, int indexOffset);

        /// <summary>
        /// Uploads the vertex buffer.
        /// </summary>
        void BindVertexBuffer(VertexBuffer vertexBuffer);

        /// <summary>
        /// Uploads the index buffer.
        /// </summary>
        void BindIndexBuffer(IndexBuffer indexBuffer);

        /// <summary>
        /// Unbinds the current buffers.
        /// </summary>
        void UnsetBuffers();

        /// <summary>
        /// Releases the vertex buffer.
        /// </summary>
        void DestroyVertexBuffer(VertexBuffer vertexBuffer);

        /// <summary>
        /// Releases the index buffer.
        /// </summary>
        void DestroyIndexBuffer(IndexBuffer indexBuffer);
    }
}
