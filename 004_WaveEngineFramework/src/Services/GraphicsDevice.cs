namespace WaveEngine.Framework.Services
{
    using System;
    using WaveEngine.Common;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework.Graphics;

    /// <summary>
    /// GraphicsDevice class is an interface to graphics
    /// </summary>
    public sealed class GraphicsDevice : Service
    {
        private IGraphics graphics;
        private VertexBuffer cachedVertexBuffer;
        private IndexBuffer cachedIndexBuffer;
        private Effect cachedEffect;

        /// <summary>
        /// Gets the texture manager.
        /// </summary>
        /// <value>
        /// The texture manager.
        /// </value>
        public TextureManager Textures { get; private set; }

        /// <summary>
        /// Gets the shader manager.
        /// </summary>
        /// <value>
        /// The shader manager.
        /// </value>
        public ShaderManager Shaders { get; private set; }

        /// <summary>
        /// Gets the render target manager.
        /// </summary>
        /// <value>
        /// The render target manager.
        /// </value>
        public RenderTargetManager RenderTargets { get; private set; }

        /// <summary>
        /// Gets the render state.
        /// </summary>
        /// <value>
        /// The render state.
        /// </value>
        public RenderState RenderState { get; private set; }

        /// <summary>
        /// Gets the graphics provider to access advanced features.
        /// </summary>
        /// <value>
        /// The graphics provider.
        /// </value>
        public IGraphics Graphics
        {
            get
            {
                return this.graphics;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has video support.
        /// </summary>
        /// <value>
        ///  <c>true</c> if this instance has video support; otherwise, <c>false</c>.
        /// </value>
        public bool HasVideoSupport
        {
            get
            {
                return this.graphics.HasVideoSupport;
            }
        }

        /// <summary>
        /// The wrapper managers are built once here from the provider's managers, so the properties
        /// never change afterward.
        /// </summary>
        internal GraphicsDevice(IGraphics graphics)
        {
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }

            this.graphics = graphics;
            this.Textures = new TextureManager(graphics.TextureManager);
            this.Shaders = new ShaderManager(graphics.ShaderManager);
            this.RenderState = new RenderState(graphics.RenderState);
            this.RenderTargets = new RenderTargetManager(graphics.RenderTargetManager);
        }

        /// <summary>
        /// Clears the color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="clearFlags">The clear flags.</param>
        /// <param name="depth">The depth.</param>
        public void Clear(ref Color color, ClearFlags clearFlags, float depth)
        {
            this.graphics.Clear(ref color, clearFlags, depth);
        }

        /// <summary>
        /// Draws the vertex buffer.
        /// </summary>
        /// <param name="numVertices">The num vertices.</param>
        /// <param name="primitiveCount">The primitive count.</param>
        /// <param name="primitiveType">Type of the primitive.</param>
        /// <param name="vertexBuffer">The vertex buffer.</param>
        /// <param name="indexBuffer">The index buffer.</param>
        public void DrawVertexBuffer(
            int numVertices,
            int primitiveCount,
            PrimitiveType primitiveType,
            VertexBuffer vertexBuffer,
            IndexBuffer indexBuffer)
        {
            // Each call to either overload counts as one draw call in the diagnostics, whatever
            // the primitive count.
            Diagnostics.CallDraw++;
            this.graphics.DrawVertexBuffer(numVertices, primitiveCount, primitiveType, vertexBuffer, indexBuffer);
        }

        /// <summary>
        /// Draws the vertex buffer.
        /// </summary>
        /// <param name="numVertices">The num vertices.</param>
        /// <param name="primitiveCount">The primitive count.</param>
        /// <param name="primitiveType">Type of the primitive.</param>
        /// <param name="vertexBuffer">The vertex buffer.</param>
        /// <param name="vertexOffset">Offset for the vertexBuffer</param>
        /// <param name="indexBuffer">The index buffer.</param>
        /// <param name="indexOffset">Offset for the indexBuffer</param>
        public void DrawVertexBuffer(
            int numVertices,
            int primitiveCount,
            PrimitiveType primitiveType,
            VertexBuffer vertexBuffer,
            int vertexOffset,
            IndexBuffer indexBuffer,
            int indexOffset)
        {
            Diagnostics.CallDraw++;
            this.graphics.DrawVertexBuffer(numVertices, primitiveCount, primitiveType, vertexBuffer, vertexOffset, indexBuffer, indexOffset);
        }

        /// <summary>
        /// Binds the vertex buffer.
        /// </summary>
        /// <param name="vertexBuffer">The vertex buffer.</param>
        public void BindVertexBuffer(VertexBuffer vertexBuffer)
        {
            // Rebinding the buffer already bound skips the provider call. The cache is only valid
            // if every bind goes through this class; a dynamic buffer is bound each time, as its
            // data changes between binds.
            if (vertexBuffer == this.cachedVertexBuffer && !(vertexBuffer is DynamicVertexBuffer))
            {
                return;
            }

            this.graphics.BindVertexBuffer(vertexBuffer);
            this.cachedVertexBuffer = vertexBuffer;
        }

        /// <summary>
        /// Binds the index buffer.
        /// </summary>
        /// <param name="indexBuffer">The index buffer.</param>
        public void BindIndexBuffer(IndexBuffer indexBuffer)
        {
            // Same redundant-bind check as for vertex buffers, applied to index buffers.
            if (indexBuffer == this.cachedIndexBuffer)
            {
                return;
            }

            this.graphics.BindIndexBuffer(indexBuffer);
            this.cachedIndexBuffer = indexBuffer;
        }

        /// <summary>
        /// Unset vertex and index buffers.
        /// </summary>
        public void UnsetBuffers()
        {
            // The cached buffers are cleared too, so a later bind of the same buffer reaches the
            // provider.
            this.graphics.UnsetBuffers();
            this.cachedVertexBuffer = null;
            this.cachedIndexBuffer = null;
        }

        /// <summary>
        /// Destroys the vertex buffer.
        /// </summary>
        /// <param name="vertexBuffer">The vertex buffer.</param>
        public void DestroyVertexBuffer(VertexBuffer vertexBuffer)
        {
            this.graphics.DestroyVertexBuffer(vertexBuffer);
        }

        /// <summary>
        /// Destroys the index buffer.
        /// </summary>
        /// <param name="indexBuffer">The index buffer.</param>
        public void DestroyIndexBuffer(IndexBuffer indexBuffer)
        {
            this.graphics.DestroyIndexBuffer(indexBuffer);
        }

        /// <summary>
        /// Applies the specified effect to the next draw calls.
        /// </summary>
        /// <param name="effect">The effect.</param>
        public void ApplyEffect(Effect effect)
        {
            // The provider is told whether this effect is the same as the last one applied, so it
            // can skip redundant setup.
            this.graphics.ShaderManager.ApplyEffect(effect, this.cachedEffect == effect);
            this.cachedEffect = effect;
        }

        /// <summary>
        /// Create a technique from a shader code. This operation can fail.
        /// </summary>
        /// <param name="effect">The effect.</param>
        /// <param name="techniqueName">Name of the technique.</param>
        /// <param name="vsSource">The vertex shader source.</param>
        /// <param name="psSource">The fragment shader source.</param>
        /// <param name="vbLayout">The vertex layout.</param>
        public void CreateTechnique(Effect effect, string techniqueName, byte[] vsSource, byte[] psSource, VertexBufferFormat vbLayout)
        {
            this.graphics.ShaderManager.CreateTechnique(effect, techniqueName, vsSource, psSource, vbLayout);
        }

        /// <summary>
        /// Create a technique from a shader code. This operation can fail.
        /// </summary>
        /// <param name="effect">The effect.</param>
        /// <param name="techniqueName">Name of the technique.</param>
        /// <param name="vsSource">The vertex shader source.</param>
        /// <param name="psSource">The fragment shader source.</param>
        /// <param name="vbLayout">The vertex layout.</param>
        public void CreateTechnique(Effect effect, string techniqueName, string vsSource, string psSource, VertexBufferFormat vbLayout)
        {
            this.graphics.ShaderManager.CreateTechnique(effect, techniqueName, vsSource, psSource, vbLayout);
        }

        /// <summary>
        /// Sets the texture.
        /// </summary>
        /// <param name="texture">The texture.</param>
        /// <param name="slot">The slot.</param>
        public void SetTexture(Texture texture, int slot)
        {
            this.graphics.ShaderManager.SetTexture(texture, slot);
        }

        /// <summary>
        /// Returns true if a technique with a given name exists.
        /// </summary>
        /// <param name="effect">The effect.</param>
        /// <param name="techniqueName">Name of the technique.</param>
        /// <returns>
        /// Determine whether technique exists.
        /// </returns>
        public bool TechniqueExists(Effect effect, string techniqueName)
        {
            return this.graphics.ShaderManager.TechniqueExists(effect, techniqueName);
        }

        internal void Begin(BlendMode blend, DepthMode depth)
        {
            this.graphics.Begin(blend, depth);
        }

        internal void Begin(BlendMode blend)
        {
            this.graphics.Begin(blend);
        }

        internal void Begin()
        {
            this.graphics.Begin();
        }

        internal void Draw(Texture texture, ref Vector4 destinationRectangle, ref Rectangle? sourceRectangle, ref Color color, float rotation, ref Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            this.graphics.Draw(texture, ref destinationRectangle, ref sourceRectangle, ref color, rotation, ref origin, effects, layerDepth);
        }

        internal void Draw(Texture texture, ref Vector2 position, ref Rectangle? sourceRectangle, ref Color color, float rotation, ref Vector2 origin, ref Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            this.graphics.Draw(texture, ref position, ref sourceRectangle, ref color, rotation, ref origin, ref scale, effects, layerDepth);
        }

        internal void Draw(Texture texture, ref Vector2 position, ref Rectangle? sourceRectangle, ref Color color, float rotation, ref Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            this.graphics.Draw(texture, ref position, ref sourceRectangle, ref color, rotation, ref origin, scale, effects, layerDepth);
        }

        internal void End()
        {
            this.graphics.End();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
        }
    }
}
