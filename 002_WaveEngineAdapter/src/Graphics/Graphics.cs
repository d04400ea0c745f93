/*
 * Implements the IGraphics service on OpenGL ES 2.0 through OpenTK: clearing the frame, uploading
 * and drawing vertex and index buffers, and batching sprites. Callers know vertex and index
 * buffers by logical handles taken from running counters, and the handle dictionaries map those to
 * GL buffer names. BindVertexBuffer and BindIndexBuffer create and upload, DrawVertexBuffer binds
 * and issues DrawElements, and the Destroy methods delete. Sprites need Begin, any Draw calls,
 * then End: Draw queues a record and its texture, End sorts the queue and splits it into runs
 * sharing a texture, and DrawBatch turns each run into quads in one shared dynamic vertex buffer
 * drawn with a prebuilt quad index buffer.
 */
using System;
using System.Collections.Generic;

using OpenTK.Graphics;
using OpenTK.Graphics.ES20;

using WaveEngine.Common;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.Math;

using GL20 = OpenTK.Graphics.ES20.GL;
using WaveEngine.Adapter.Graphics;
using WaveEngine.Common.Extensions;




namespace WaveEngine.Adapter.Graphics
{
    public class Graphics : IGraphics, IDisposable
    {
        #region Members

        /// <summary>
        /// Source of the viewport size, the video player and, through adapter.Graphics, the render
        /// target and shader managers used while drawing sprites.
        /// </summary>
        private Adapter adapter;
        /// <summary>
        /// Next logical vertex buffer handle; it only increases, so a handle removed by
        /// DestroyVertexBuffer is never handed out again.
        /// </summary>
        private uint vertexBufferCount;
        private uint indexBufferCount;

        private ShaderManager shaderManager;
        //SAVED STATES
        private Dictionary<int, VertexElementProperties> cachedElementProperties;
        /// <summary>
        /// Created empty in the constructor; nothing in this class reads or fills it.
        /// </summary>
        private Dictionary<VertexBufferFormat, uint> vertexArrayObjects;

        /// <summary>
        /// Upper bound of one DrawBatch call: both vertexBufferData and the prebuilt index buffer
        /// are sized for this many quads, so End splits longer runs at this count.
        /// </summary>
        private const int MaxBatchSprites = 2048;
        private const int SpriteIndexCount = 6;

        /// <summary>
        /// Corner offsets in the unit square, in vertex order (0,0), (1,0), (1,1), (0,1); the index
        /// pattern built in the constructor relies on this order.
        /// </summary>
        private static readonly float[] xCornerOffsets = new float[] { 0.0f, 1.0f, 1.0f, 0.0f };
        private static readonly float[] yCornerOffsets = new float[] { 0.0f, 0.0f, 1.0f, 1.0f };

        /// <summary>
        /// Single dynamic vertex buffer that every DrawBatch call refills and re-uploads.
        /// </summary>
        private DynamicVertexBuffer vertexBuffer;
        private IndexBuffer indexBuffer;
        /// <summary>
        /// Queue of sprites recorded since Begin; it doubles in size when full, and SpriteTextures
        /// is kept the same length so that entry i of both describes one sprite.
        /// </summary>
        internal SpriteSettings[] SpriteQueue;
        /// <summary>
        /// Reused scratch arrays for End: sortIndices holds queue positions in sorted order and
        /// sortedSprites the matching records laid out contiguously so DrawBatch can pin a range of
        /// them.
        /// </summary>
        private SpriteSettings[] sortedSprites;
        internal Texture[] SpriteTextures;
        private int[] sortIndices;
        private int spriteQueueCount;
        private bool inBatch;

        private SpriteBatchEffect effect;
        private VertexPositionColorTexture[] vertexBufferData;

        /// <summary>
        /// Orthographic projection rebuilt by each Begin from the adapter's current width and
        /// height and passed to the sprite effect.
        /// </summary>
        private Matrix spriteMatrix;
        private SpriteComparer depthComparer;
        private BlendMode blendMode;
        private DepthMode depthMode;
        /// <summary>
        /// Render state found at Begin, written back by End so sprite drawing leaves depth and
        /// blend modes as it found them.
        /// </summary>
        private BlendMode oldBlend;
        private DepthMode oldDepth;

        /// <summary>
        /// Scratch destination rectangle (X, Y, width, height) that the Draw overloads fill and
        /// pass by reference to InternalDraw.
        /// </summary>
        private Vector4 rectCache;

        /// <summary>
        /// Last values sent to glClearColor and glClearDepth, compared in Clear to skip repeated GL
        /// calls with unchanged values.
        /// </summary>
        Color cachedClearColor;
        float cachedClearDepth;

        /// <summary>
        /// Gets the texture manager.
        /// </summary>
        /// <value>
        /// The texture manager.
        /// </value>
        public ITextureManager TextureManager { get; private set; }

        /// <summary>
        /// Gets the shader manager.
        /// </summary>
        /// <value>
        /// The shader manager.
        /// </value>
        public IShaderManager ShaderManager
        {
            get { return shaderManager; }
        }

        /// <summary>
        /// Gets the render target manager.
        /// </summary>
        /// <value>
        /// The render target manager.
        /// </value>
        public IRenderTargetManager RenderTargetManager { get; private set; }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the VBO buffer objects. Handles vertex buffers.
        /// </summary>
        /// <value>
        /// The vertex buffer handles.
        /// </value>
        public Dictionary<uint, object> VertexBufferHandles { get; private set; }

        /// <summary>
        /// Gets or sets the VBO buffer objects. Handles index buffers.
        /// </summary>
        /// <value>
        /// The index buffer handles.
        /// </value>
        public Dictionary<uint, object> IndexBufferHandles { get; private set; }

        /// <summary>
        /// Depth and blend state object; Begin reads it, DrawBatch sets it per batch, and End
        /// restores it.
        /// </summary>
        public IRenderState RenderState { get; private set; } 
        public bool HasVideoSupport
        {
            get { return adapter.VideoPlayer.IsVideoSupported; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Graphics" /> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public Graphics(Adapter adapter)
        {
            // Managers, effect and render state below all get the adapter, so it must be assigned
            // first.
            this.adapter = adapter;

            //Initialize managers
            this.shaderManager = new ShaderManager(this.adapter);
            this.TextureManager = new TextureManager(this.adapter);
            this.RenderTargetManager = new RenderTargetManager(this.adapter);

            //Initialize auxiliar services
            this.depthComparer = new SpriteComparer(this);
            // Also sets spriteMatrix here; Begin overwrites it before any sprite is drawn, and it
            // is assigned again below.
            this.rectCache = new Vector4();
            this.spriteMatrix = new Matrix();

            this.VertexBufferHandles = new Dictionary<uint, object>();
            this.IndexBufferHandles = new Dictionary<uint, object>();

            this.vertexBufferCount = 0;
            this.indexBufferCount = 0;

            // create another vertex array for our sprite
            this.vertexArrayObjects = new Dictionary<VertexBufferFormat, uint>();

            // reset our caching of type and format
            this.cachedElementProperties = new Dictionary<int, VertexElementProperties>();

            #region Old SpriteBatch constructor
            // Starts at MaxBatchSprites entries; InternalDraw doubles it when a frame queues more.
            this.SpriteQueue = new SpriteSettings[MaxBatchSprites];
            this.spriteQueueCount = 0;
            this.inBatch = false;
            this.spriteMatrix = new Matrix();
            this.blendMode = BlendMode.AlphaBlend;
            this.depthMode = DepthMode.ZReadWrite;

            // Built once and reconfigured by DrawBatch for every batch.
            this.effect = new SpriteBatchEffect(this.adapter, this);

            this.cachedClearColor = Color.Transparent;
            this.cachedClearDepth = 0f;
            #endregion

            this.RenderState = new RenderState(this.adapter);

            // Create the indexBuffer
            if (this.indexBuffer == null)
            {
                // 2048 sprites times 6 indices gives 12288 entries, under the 32767 limit checked
                // here; the largest vertex index, 2047 * 4 + 3 = 8191, fits in a ushort.
                int maxIndex = MaxBatchSprites * SpriteIndexCount;
                if (maxIndex > short.MaxValue)
                {
                    throw new InvalidOperationException("Max sprite value overflow");
                }

                var indices = new ushort[maxIndex];

                // Each quad uses vertices 4i..4i+3 as two triangles (0,1,2) and (2,3,0); for
                // sprite i = 1 the indices are 4, 5, 6, 6, 7, 4.
                for (int i = 0; i < MaxBatchSprites; i++)
                {
                    indices[i * SpriteIndexCount] = (ushort)(i * 4);
                    indices[i * SpriteIndexCount + 1] = (ushort)(i * 4 + 1);
                    indices[i * SpriteIndexCount + 2] = (ushort)(i * 4 + 2);
                    indices[i * SpriteIndexCount + 3] = (ushort)(i * 4 + 2);
                    indices[i * SpriteIndexCount + 4] = (ushort)(i * 4 + 3);
                    indices[i * SpriteIndexCount + 5] = (ushort)(i * 4);
                }

                this.indexBuffer = new IndexBuffer(indices);
                // The first bind uploads the indices and sets indexBuffer.Data to null, so this
                // buffer stays on the GPU only and DrawBatch draws with it without re-uploading.
                this.BindIndexBuffer(this.indexBuffer);
            }

            // Holds the vertices of one batch, four per sprite; DrawBatch always writes from
            // element 0.
            this.vertexBufferData = new VertexPositionColorTexture[MaxBatchSprites * 4];
            this.vertexBuffer = new DynamicVertexBuffer(VertexPositionColorTexture.VertexFormat);
            // Sizes the dynamic buffer for a full batch before its first upload.
            this.vertexBuffer.SetData(this.vertexBufferData, MaxBatchSprites * 4);
            this.BindVertexBuffer(this.vertexBuffer);

            // Enables attribute locations 0 through 3 once for the life of this object and selects
            // texture unit 0, the unit DrawBatch binds sprite textures to.
            GL20.EnableVertexAttribArray(0);
            GL20.EnableVertexAttribArray(1);
            GL20.EnableVertexAttribArray(2);
            GL20.EnableVertexAttribArray(3);

            GL20.ActiveTexture(OpenTK.Graphics.ES20.All.Texture0);
        }

        #region IGraphics region
        /// <summary>
        /// Clears only the color buffer. Color bytes are scaled to 0..1, so a component of 128
        /// becomes about 0.502.
        /// </summary>
        public void Clear(ref Color color)
        {
            if (this.cachedClearColor != color) {
                GL20.ClearColor(color.R/255.0f, color.G/255.0f, color.B/255.0f, color.A/255.0f);
                this.cachedClearColor = color;
            }
            GL20.Clear(ClearBufferMask.ColorBufferBit);
        }

        /// <summary>
        /// Only ClearFlags.Target and ClearFlags.ZBuffer are turned into GL bits; other flags have
        /// no effect here. With neither set, the mask is 0 and glClear clears nothing.
        /// </summary>
        public void Clear(ref Color color, ClearFlags flags, float depth)
        {
            if (this.cachedClearColor != color) {
                GL20.ClearColor(color.R/255.0f, color.G/255.0f, color.B/255.0f, color.A/255.0f);
                this.cachedClearColor = color;
            }
            if (this.cachedClearDepth != depth) {
                GL20.ClearDepth(depth);
                this.cachedClearDepth = depth;
            }

            OpenTK.Graphics.ES20.ClearBufferMask clearBufferMask = 0;

            if ((flags & ClearFlags.Target) != 0)
            {
                clearBufferMask |= OpenTK.Graphics.ES20.ClearBufferMask.ColorBufferBit;
            }
            if ((flags & ClearFlags.ZBuffer) != 0)
            {
                clearBufferMask |= OpenTK.Graphics.ES20.ClearBufferMask.DepthBufferBit;
            }

            GL20.Clear(clearBufferMask);
        }

        #endregion

        #region Spritebatch methods and functions
        /// <summary>
        /// Starts a sprite batch. The chosen modes are stored for DrawBatch to apply, and the
        /// current render state is saved for End to restore.
        /// </summary>
        public void Begin(BlendMode blend, DepthMode depth)
        {
            this.oldDepth = this.RenderState.DepthMode;
            this.oldBlend = this.RenderState.BlendMode;

            this.blendMode = blend;
            this.depthMode = depth;

            // Begin and End must alternate; a second Begin without End throws.
            if (this.inBatch)
            {
                throw new InvalidOperationException("You must call SpriteBatch.End before calling SpriteBatch.Begin again.");
            }

            // We need to create our own orthographic view
            Matrix.CreateOrthographicOffCenter(0, this.adapter.Width, this.adapter.Height, 0, 0, -1, out this.spriteMatrix);

            // The queue from a previous batch is dropped.
            this.spriteQueueCount = 0;
            this.inBatch = true;
        }
        /// <summary>
        /// Both shorter overloads default to ZReadWrite depth, and the parameterless one also to
        /// AlphaBlend.
        /// </summary>
        public void Begin(BlendMode blend)
        {
            this.Begin(blend, DepthMode.ZReadWrite);
        }
        public void Begin()
        {
            this.Begin(BlendMode.AlphaBlend, DepthMode.ZReadWrite);
        }
        public void Draw(Texture texture, Rectangle destinationRectangle, Color color)
        {
            throw new NotImplementedException();
        }
        public void Draw(Texture texture, Vector2 position, Color color)
        {
            throw new NotImplementedException();
        }
        public void Draw(Texture texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            throw new NotImplementedException();
        }
        public void Draw(Texture texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Copies the integer rectangle into the float scratch rectangle; width and height go to Z
        /// and W.
        /// </summary>
        public void Draw(Texture texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            rectCache.X = destinationRectangle.X;
            rectCache.Y = destinationRectangle.Y;
            rectCache.Z = destinationRectangle.Width;
            rectCache.W = destinationRectangle.Height;
            this.InternalDraw(texture, ref this.rectCache, false, ref sourceRectangle, color, rotation, ref origin, effects, layerDepth);
        }
        public void Draw(Texture texture, Vector4 destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            this.rectCache = destinationRectangle;
            this.InternalDraw(texture, ref rectCache, false, ref sourceRectangle, color, rotation, ref origin, effects, layerDepth);
        }
        /// <summary>
        /// Derives the drawn size from the source rectangle, or the whole texture when it is null,
        /// times a per-axis scale; a 32x16 source with scale (2, 0.5) gives 64x8.
        /// </summary>
        public void Draw(Texture texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            if (sourceRectangle.HasValue)
            {
                rectCache.X = position.X;
                rectCache.Y = position.Y;
                rectCache.Z = sourceRectangle.Value.Width * scale.X;
                rectCache.W = sourceRectangle.Value.Height * scale.Y;
            }
            else
            {
                rectCache.X = position.X;
                rectCache.Y = position.Y;
                rectCache.Z = texture.Width * scale.X;
                rectCache.W = texture.Height * scale.Y;
            }
            this.InternalDraw(texture, ref this.rectCache, false, ref sourceRectangle, color, rotation, ref origin, effects, layerDepth);
        }
        /// <summary>
        /// Same as the per-axis overload with one factor for both axes: a 32x16 source at scale 2
        /// gives 64x32.
        /// </summary>
        public void Draw(Texture texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (sourceRectangle.HasValue)
            {
                rectCache.X = position.X;
                rectCache.Y = position.Y;
                rectCache.Z = sourceRectangle.Value.Width * scale;
                rectCache.W = sourceRectangle.Value.Height * scale;
            }
            else
            {
                rectCache.X = position.X;
                rectCache.Y = position.Y;
                rectCache.Z = texture.Width * scale;
                rectCache.W = texture.Height * scale;
            }
            this.InternalDraw(texture, ref rectCache, false, ref sourceRectangle, color, rotation, ref origin, effects, layerDepth);
        }

        /// <summary>
        /// Passes the caller's rectangle straight through without copying it into rectCache.
        /// </summary>
        public void Draw(Texture texture, ref Vector4 destinationRectangle, ref Rectangle? sourceRectangle, ref Color color, float rotation, ref Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            this.InternalDraw(texture, ref destinationRectangle, false, ref sourceRectangle, color, rotation, ref origin, effects, layerDepth);
        }

        public void Draw(Texture texture, ref Vector2 position, ref Rectangle? sourceRectangle, ref Color color, float rotation, ref Vector2 origin, ref Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            if (sourceRectangle.HasValue)
            {
                rectCache.X = position.X;
                rectCache.Y = position.Y;
                rectCache.Z = sourceRectangle.Value.Width * scale.X;
                rectCache.W = sourceRectangle.Value.Height * scale.Y;
            }
            else
            {
                rectCache.X = position.X;
                rectCache.Y = position.Y;
                rectCache.Z = texture.Width * scale.X;
                rectCache.W = texture.Height * scale.Y;
            }
            this.InternalDraw(texture, ref this.rectCache, false, ref sourceRectangle, color, rotation, ref origin, effects, layerDepth);
        }

        public void Draw(Texture texture, ref Vector2 position, ref Rectangle? sourceRectangle, ref Color color, float rotation, ref Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            if (sourceRectangle.HasValue)
            {
                rectCache.X = position.X;
                rectCache.Y = position.Y;
                rectCache.Z = sourceRectangle.Value.Width * scale;
                rectCache.W = sourceRectangle.Value.Height * scale;
            }
            else
            {
                rectCache.X = position.X;
                rectCache.Y = position.Y;
                rectCache.Z = texture.Width * scale;
                rectCache.W = texture.Height * scale;
            }
            this.InternalDraw(texture, ref this.rectCache, false, ref sourceRectangle, color, rotation, ref origin, effects, layerDepth);
        }

        /// <summary>
        /// Flushes the queue. Throws when Begin was not called; with an empty queue it only ends
        /// the batch and restores the render state.
        /// </summary>
        public void End()
        {
            if (!this.inBatch)
            {
                throw new InvalidOperationException("You must call SpriteBatch.Begin before calling SpriteBatch.End.");
            }

            if (this.spriteQueueCount > 0)
            {
                // The scratch arrays are reallocated only when too small, so after a large frame
                // they are reused by every smaller one.
                if (this.sortIndices == null || this.sortIndices.Length < this.spriteQueueCount)
                {
                    this.sortIndices = new int[this.spriteQueueCount];
                    this.sortedSprites = new SpriteSettings[this.spriteQueueCount];
                }

                // Sorts queue positions rather than the records, then copies records into
                // sortedSprites in that order.
                for (int i = 0; i < this.spriteQueueCount; i += 1)
                {
                    this.sortIndices[i] = i;
                }

                global::System.Array.Sort<int>(this.sortIndices, 0, this.spriteQueueCount, this.depthComparer);

                SpriteSettings[] sprites = this.sortedSprites;

                int offset = 0;
                Texture lastTexture = null;

                // Runs of consecutive sprites with the same texture become one DrawBatch; a run
                // also breaks at MaxBatchSprites. For textures A, A, B this draws A for sprites
                // 0..1, then B for sprite 2 after the loop.
                for (int i = 0; i < this.spriteQueueCount; i += 1)
                {
                    int index = this.sortIndices[i];
                    sprites[i] = this.SpriteQueue[index];

                    Texture texture = this.SpriteTextures[index];
                    // Texture equality is by reference, so two distinct objects holding the same
                    // image start separate batches.
                    if (texture != lastTexture || i - offset >= MaxBatchSprites)
                    {
                        if (i > offset)
                        {
                            this.DrawBatch(lastTexture, sprites, offset, i - offset);
                        }

                        offset = i;
                        lastTexture = texture;
                    }
                }

                // The last run is drawn here because the loop only flushes a run when the next one
                // begins.
                this.DrawBatch(lastTexture, sprites, offset, this.spriteQueueCount - offset);

                // Drops texture references so queued textures are not held until the next frame
                // overwrites them.
                Array.Clear(this.SpriteTextures, 0, this.spriteQueueCount);
                this.spriteQueueCount = 0;
            }

            this.inBatch = false;
            this.RenderState.DepthMode = this.oldDepth;
            this.RenderState.BlendMode = this.oldBlend;
        }
        #endregion

        #region Draw methods

        /// <summary>
        /// Draws a vertex buffer
        /// </summary>
        /// <param name="numVertices">The number of vertices.</param>
        /// <param name="primitiveCount">The primitive count.</param>
        /// <param name="primitiveType">Type of the primitive.</param>
        /// <param name="vertexBuffer">The vertex buffer.</param>
        /// <param name="indexBuffer">The index buffer.</param>
        public void DrawVertexBuffer(int numVertices, int primitiveCount, PrimitiveType primitiveType, VertexBuffer vertexBuffer, IndexBuffer indexBuffer)
        {
            // Binds the vertex data through the active shader using the buffer's format, then the
            // element buffer; DrawElements reads 16-bit indices from the start of the bound
            // element buffer. For 10 triangles it reads 30 indices.
            this.shaderManager.ActiveShader.SetVertexArrayObject((uint)this.VertexBufferHandles[vertexBuffer.VertexBufferHandle], vertexBuffer.VertexBufferFormat);
            this.CacheBindIndexBuffer((uint)this.IndexBufferHandles[indexBuffer.IndexBufferHandle]);
            // Lines take two indices per primitive and triangles three; indices are always 16-bit.
            GL20.DrawElements(GLHelpers.PrimitiveDrawMode(primitiveType), primitiveCount * (primitiveType == PrimitiveType.LineList ? 2 : 3), OpenTK.Graphics.ES20.All.UnsignedShort, IntPtr.Zero);
            // Unbinds the vertex array after the draw.
            GLHelpers.BindVertexArray(0);
        }

        /// <summary>
        /// Draws a vertex buffer
        /// </summary>
        /// <param name="numVertices">The number of vertices.</param>
        /// <param name="primitiveCount">The primitive count.</param>
        /// <param name="primitiveType">Type of the primitive.</param>
        /// <param name="vertexBuffer">The vertex buffer.</param>
        /// <param name="vertexOffset">The vertex offset.</param>
        /// <param name="indexBuffer">The index buffer.</param>
        /// <param name="indexOffset">The index offset.</param>
        public void DrawVertexBuffer(int numVertices, int primitiveCount, PrimitiveType primitiveType, VertexBuffer vertexBuffer, int vertexOffset, IndexBuffer indexBuffer, int indexOffset)
        {
            this.shaderManager.ActiveShader.SetVertexArrayObject((uint)this.VertexBufferHandles[vertexBuffer.VertexBufferHandle], vertexBuffer.VertexBufferFormat);
            this.CacheBindIndexBuffer((uint)this.IndexBufferHandles[indexBuffer.IndexBufferHandle]);
            // The index offset counts 16-bit indices. ES 2.0 has no base vertex: callers upload only
            // the vertices they draw, so vertexOffset is already applied to the buffer.
            GL20.DrawElements(GLHelpers.PrimitiveDrawMode(primitiveType), primitiveCount * (primitiveType == PrimitiveType.LineList ? 2 : 3), OpenTK.Graphics.ES20.All.UnsignedShort, new IntPtr(indexOffset * sizeof(ushort)));
            GLHelpers.BindVertexArray(0);
        }
        #endregion

        #region Buffers
        /// <summary>
        /// Uploads a new vbo or ibo to the GPU
        /// </summary>
        /// <param name="vertexBuffer">The vertex buffer.</param>
        public void BindVertexBuffer(VertexBuffer vertexBuffer)
        {
            // The first bind creates a logical handle and its GL buffer; later binds reuse them
            // and only upload again.
            if (!vertexBuffer.Bound)
            {
                vertexBuffer.VertexBufferHandle = this.CreateVertexBufferHandle();
                vertexBuffer.Bound = true;
            }

            OpenTK.Graphics.ES20.All hint = OpenTK.Graphics.ES20.All.StaticDraw;
            // Skinned and dynamic buffers get a dynamic usage hint because they are re-uploaded;
            // every other buffer is uploaded as static.
            if (vertexBuffer is SkinnedVertexBuffer || vertexBuffer is DynamicVertexBuffer)
            {
                hint = OpenTK.Graphics.ES20.All.DynamicDraw;
            }

            this.CacheBindVertexBuffer((uint)this.VertexBufferHandles[vertexBuffer.VertexBufferHandle]);

            // Uploads VertexCount vertices of Stride bytes each, with BufferData replacing the
            // whole store on each call; for example, 100 vertices of 24 bytes send 2400 bytes.
            int size = vertexBuffer.VertexCount * vertexBuffer.VertexBufferFormat.Stride;
            GL20.BufferData(OpenTK.Graphics.ES20.All.ArrayBuffer, new IntPtr(size), vertexBuffer.Data, hint);
        }

        /// <summary>
        /// Associates a new vbo to Graphic service
        /// </summary>
        /// <param name="indexBuffer">The index buffer.</param>
        public void BindIndexBuffer(IndexBuffer indexBuffer)
        {
            // On the first bind a GL buffer is generated, filled with all the ushort indices, and
            // registered under the next logical handle.
            if (!indexBuffer.Bound)
            {
                uint handle = 0;
                GL20.GenBuffers(1, out handle);
                this.CacheBindIndexBuffer(handle);
                GL20.BufferData(OpenTK.Graphics.ES20.All.ElementArrayBuffer, new IntPtr(indexBuffer.Data.Length * sizeof(ushort)), indexBuffer.Data, OpenTK.Graphics.ES20.All.StaticDraw);

                this.IndexBufferHandles.Add(this.indexBufferCount, handle);
                indexBuffer.IndexBufferHandle = this.indexBufferCount;
                // Data is set to null after every upload, so callers must assign new Data before
                // binding the same buffer again.
                indexBuffer.Data = null;
                indexBuffer.Bound = true;
                this.indexBufferCount++;
            }
            else
            {
                // Later binds overwrite the existing store from offset 0 with BufferSubData, so
                // new Data must not be longer than the first upload.
                this.CacheBindIndexBuffer((uint)this.IndexBufferHandles[indexBuffer.IndexBufferHandle]);
                GL20.BufferSubData(OpenTK.Graphics.ES20.All.ElementArrayBuffer, IntPtr.Zero, new IntPtr(indexBuffer.Data.Length * sizeof(ushort)), indexBuffer.Data);
                indexBuffer.Data = null;
            }
        }

        /// <summary>
        /// Unsets the buffers.
        /// </summary>
        public void UnsetBuffers()
        {
            // Empty method
        }

        /// <summary>
        /// Destroys the vertex buffer.
        /// </summary>
        /// <param name="vertexBuffer">The vertex buffer.</param>
        public void DestroyVertexBuffer(VertexBuffer vertexBuffer)
        {
            // Deletes the GL buffer and removes the mapping; the logical handle is not reset on
            // the VertexBuffer object.
            uint nativeVertexBuffer = (uint)this.VertexBufferHandles[vertexBuffer.VertexBufferHandle];
            GL20.DeleteBuffers(1, ref nativeVertexBuffer);
            this.VertexBufferHandles.Remove(vertexBuffer.VertexBufferHandle);
        }

        /// <summary>
        /// Destroys the index buffer.
        /// </summary>
        /// <param name="indexBuffer">The index buffer.</param>
        public void DestroyIndexBuffer(IndexBuffer indexBuffer)
        {
            // Same as DestroyVertexBuffer for the element buffer mapping.
            var nativeIndexBuffer = (uint)this.IndexBufferHandles[indexBuffer.IndexBufferHandle];
            GL20.DeleteBuffers(1, ref nativeIndexBuffer);
            this.IndexBufferHandles.Remove(indexBuffer.IndexBufferHandle);
        }
        #endregion

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns a logical handle, not a GL name; VertexBufferHandles maps it to the generated GL
        /// buffer, and callers cast the stored object back to uint.
        /// </summary>
        private uint CreateVertexBufferHandle()
        {
            uint vertexBuffer = 0;
            GL20.GenBuffers(1, out vertexBuffer);
            uint handle = this.vertexBufferCount;
            this.VertexBufferHandles.Add(handle, vertexBuffer);
            this.vertexBufferCount = this.vertexBufferCount + 1;
            return handle;
        }

        /// <summary>
        /// Issues glBindBuffer on every call; no bound-buffer cache is checked.
        /// </summary>
        private void CacheBindVertexBuffer(uint vertexBufferHandle)
        {
            GL20.BindBuffer(OpenTK.Graphics.ES20.All.ArrayBuffer, vertexBufferHandle);
        }
        private void CacheBindIndexBuffer(uint indexBufferHandle)
        {
            GL20.BindBuffer(OpenTK.Graphics.ES20.All.ElementArrayBuffer, indexBufferHandle);
        }

        private void CacheBindVertexArray(uint vertexBufferHandle)
        {
        }

        #region Private Craft SpriteBatch Methods
        /// <summary>
        /// Builds four vertices per sprite for sprites[startOffset..startOffset+count) and draws
        /// them as one call with one texture. count must not exceed MaxBatchSprites, the capacity
        /// of vertexBufferData and of the index buffer.
        /// </summary>
        private unsafe void DrawBatch(Texture texture, SpriteSettings[] sprites, int startOffset, int count)
        {
            int height = this.adapter.Height;
            // When a render target is active, vertex y is mirrored below so render-to-texture
            // output has the opposite vertical orientation to the screen.
            bool isFlip = ((RenderTargetManager)this.adapter.Graphics.RenderTargetManager).RenderTargetActive;
            // Reciprocals that turn texel coordinates into 0..1 UVs; a 256-wide texture gives ux =
            // 1/256.
            float ux = 1f / texture.Width;
            float vy = 1f / texture.Height;

            // Pins the sorted records and the vertex array so they can be walked with pointers
            // while the vertices are written.
            fixed (SpriteSettings* spritePtr = &sprites[startOffset])
            {
                fixed (VertexPositionColorTexture* vertexPtr = &this.vertexBufferData[0])
                {
                    SpriteSettings* currentSprite = spritePtr;
                    VertexPositionColorTexture* currentVertex = vertexPtr;

                    float sin, cos;
                    float pivotV = 0;
                    float pivotU = 0;

                    for (int i = 0; i < count; i += 1)
                    {
                        // Unrotated sprites skip the trigonometry and use cos 1, sin 0.
                        if (currentSprite->Rotation != 0)
                        {
                            cos = (float)global::System.Math.Cos(currentSprite->Rotation);
                            sin = (float)global::System.Math.Sin(currentSprite->Rotation);
                        }
                        else
                        {
                            cos = 1f;
                            sin = 0f;
                        }

                        // The origin is given in source texels and becomes a 0..1 fraction of the
                        // source size; a 64-wide source with origin 32 gives pivotU 0.5. A
                        // zero-width source instead multiplies the origin by a large constant, so
                        // no division by zero occurs.
                        if (currentSprite->Source.Z == 0f)
                        {
                            pivotU = currentSprite->Origin.X * 2E+32f;
                        }
                        else
                        {
                            pivotU = currentSprite->Origin.X / currentSprite->Source.Z;
                        }

                        if (currentSprite->Source.W == 0f)
                        {
                            pivotV = currentSprite->Origin.Y * 2E+32f;
                        }
                        else
                        {
                            pivotV = currentSprite->Origin.Y / currentSprite->Source.W;
                        }

                        // Each corner is placed relative to the pivot and scaled to destination
                        // size; with pivotU 0.5 and destination width 128, corners 0 and 1 get x
                        // offsets -64 and +64 before rotation.
                        for (int v = 0; v < 4; v += 1)
                        {
                            float absX = xCornerOffsets[v];
                            float absY = yCornerOffsets[v];
                            float offsetX = (absX - pivotU) * currentSprite->Destination.Z;
                            float offsetY = (absY - pivotV) * currentSprite->Destination.W;

                            // Standard 2D rotation about the pivot.
                            float posX = currentSprite->Destination.X + offsetX * cos - offsetY * sin;
                            float posY = currentSprite->Destination.Y + offsetX * sin + offsetY * cos;

                            // Flipping is applied after the position is computed, so it mirrors
                            // only texture coordinates while the quad stays in place.
                            if ((currentSprite->Effects & SpriteEffects.FlipHorizontally) == SpriteEffects.FlipHorizontally)
                            {
                                absX = 1 - absX;
                            }
                            if ((currentSprite->Effects & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically)
                            {
                                absY = 1 - absY;
                            }

                            currentVertex->Position.X = posX;
                            // With a viewport height of 480, posY 100 becomes 380 while a render
                            // target is active.
                            if (!isFlip)
                            {
                                currentVertex->Position.Y = posY;
                            }
                            else
                            {
                                currentVertex->Position.Y = height - posY;
                            }

                            // Depth goes to z for the depth test; InternalDraw has already clamped
                            // it below 1.
                            currentVertex->Position.Z = currentSprite->Depth;
                            currentVertex->Color = currentSprite->Color;
                            // Texel position inside the source rectangle times the reciprocals; a
                            // source at x 64, width 64 on a 256-wide texture gives u 0.25 at the
                            // left corners and 0.5 at the right.
                            currentVertex->TexCoord.X = (currentSprite->Source.X + absX * currentSprite->Source.Z) * ux;
                            currentVertex->TexCoord.Y = (currentSprite->Source.Y + absY * currentSprite->Source.W) * vy;
                            currentVertex++;
                        }

                        currentSprite++;
                    }
                }
            }

            // Uploads only the vertices written for this batch, four per sprite.
            this.vertexBuffer.SetData(this.vertexBufferData, count * 4);
            this.BindVertexBuffer(this.vertexBuffer);
            
            // Alpha8 textures are drawn in alpha-only mode, and video textures get their texture
            // coordinate transform.
            this.effect.UseAlphaOnly = (texture.Format == PixelFormat.Alpha8);
            this.effect.IsVideoTexture = texture is VideoTexture;
            this.effect.Matrices.WorldViewProj = this.spriteMatrix;
            if (this.effect.IsVideoTexture)
            {
                effect.Matrices.TextCoordTransform = (texture as VideoTexture).TextCoordTransform;
            }
            
            // The modes chosen in Begin are applied for each batch, since End restores the earlier
            // state after the last one.
            this.RenderState.DepthMode = this.depthMode;
            this.RenderState.BlendMode = this.blendMode;

            // The effect is applied before the texture is bound to unit 0.
            this.adapter.Graphics.ShaderManager.ApplyEffect(this.effect, false);
            this.adapter.Graphics.ShaderManager.SetTexture(texture, 0);
            
            // Two triangles per sprite; DrawVertexBuffer turns count * 2 triangles into count * 6
            // indices from the start of the shared quad index buffer.
            this.DrawVertexBuffer(count * 4, count * 2, PrimitiveType.TrinagleList, this.vertexBuffer, this.indexBuffer);
            this.UnsetBuffers();
        }


        /// <summary>
        /// Queues one sprite record and its texture for End. Fully transparent colors (alpha 0) are
        /// dropped without queuing anything.
        /// </summary>
        private unsafe void InternalDraw(Texture texture, ref Vector4 destination, bool scaleDestination, ref Rectangle? sourceRectangle, Color color, float rotation, ref Vector2 origin, SpriteEffects effects, float depth)
        {
            if (color.A <= 0)
            {
                return;
            }

            // When full, the queue doubles, such as 2048 to 4096 entries; End still draws at most
            // MaxBatchSprites per DrawBatch.
            if (this.spriteQueueCount >= this.SpriteQueue.Length)
            {
                Array.Resize(ref this.SpriteQueue, this.SpriteQueue.Length * 2);
            }

            // Writes the record in place in the array through a pinned pointer instead of building
            // a copy.
            fixed (SpriteSettings* sprite = &this.SpriteQueue[this.spriteQueueCount])
            {
                float dWidth = destination.Z;
                float dHeight = destination.W;

                // The source defaults to the whole texture. When scaleDestination is set, the
                // destination size is a factor applied to the source size, so 2 on a 32-wide
                // source gives 64.
                if (sourceRectangle.HasValue)
                {
                    Rectangle rect = sourceRectangle.Value;
                    sprite->Source.X = rect.X;
                    sprite->Source.Y = rect.Y;
                    sprite->Source.Z = rect.Width;
                    sprite->Source.W = rect.Height;
                    if (scaleDestination)
                    {
                        dWidth *= (rect.Width);
                        dHeight *= (rect.Height);
                    }
                }
                else
                {
                    float fullWidth = texture.Width;
                    float fullHeight = texture.Height;
                    sprite->Source.X = 0;
                    sprite->Source.Y = 0;
                    sprite->Source.Z = fullWidth;
                    sprite->Source.W = fullHeight;
                    if (scaleDestination)
                    {
                        dWidth *= (fullWidth);
                        dHeight *= (fullHeight);
                    }
                }

                sprite->Destination.X = destination.X;
                sprite->Destination.Y = destination.Y;
                sprite->Destination.Z = dWidth;
                sprite->Destination.W = dHeight;
                sprite->Origin.X = origin.X;
                sprite->Origin.Y = origin.Y;
                sprite->Rotation = rotation;
                sprite->Depth = depth;
                // Depths of 1 or more are clamped to 0.99; lower values, negatives included, are
                // stored as given.
                if (sprite->Depth >= 1.0f)
                {
                    sprite->Depth = 0.99f;
                }
                sprite->Effects = effects;
                sprite->Color = color;
            }

            // Keeps SpriteTextures the same length as SpriteQueue, including after the queue has
            // doubled.
            if (this.SpriteTextures == null || this.SpriteTextures.Length != this.SpriteQueue.Length)
            {
                Array.Resize(ref this.SpriteTextures, this.SpriteQueue.Length);
            }

            this.SpriteTextures[this.spriteQueueCount] = texture;
            this.spriteQueueCount += 1;
        }
        #endregion
    }
}
