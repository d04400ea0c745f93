using System;
using System.Diagnostics;
using WaveEngine.Framework.Managers;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Base class for all layer graphic types.
    /// </summary>
    [DebuggerDisplay("Layer ({GetType().Name}) SortId={SortId}, NDrawables={DrawableNum}")]
    public abstract class Layer : IDisposable
    {
        /// <summary>
        /// Initial size of the drawable's array.
        /// </summary>
        private const int StartingArraySize = 0x40;

        /// <summary>
        /// Array that holds all drawables of the layer.
        /// </summary>
        private DrawableMesh[] drawables;

        /// <summary>
        /// Next available index to allocate a drawable.
        /// </summary>
        private int drawableIndex;

        /// <summary>
        /// Set on Dispose
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Instance of <see cref="RenderManager"/>.
        /// </summary>
        protected RenderManager renderManager;

        /// <summary>
        /// Instance of <see cref="RenderState"/>.
        /// </summary>
        protected RenderState renderState;

        /// <summary>
        /// Initializes a new instance of the Layer class.
        /// </summary>
        /// <param name="renderManager">Render Manager</param>
        public Layer(RenderManager renderManager)
        {
            this.renderManager = renderManager;
            this.renderState = renderManager.GraphicsDevice.RenderState;
            // 0x40 = 64 slots to start.
            this.drawables = new DrawableMesh[StartingArraySize];
            this.drawableIndex = 0;
        }

        /// <summary>
        /// Gets a value indicating whether this layer needs to be drawed.
        /// </summary>
        protected virtual bool SkipLayer
        {
            get
            {
                return this.drawableIndex == 0;
            }
        }

        /// <summary>
        /// Finalizes an instance of the Layer class.
        /// </summary>
        ~Layer()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Adds the drawable to the layer.
        /// </summary>
        /// <param name="index">The index of the drawable in its own component provider.</param>
        /// <param name="drawable">The instance of the Drawable.</param>
        /// <param name="sortId">Order of drawing.</param>
        public void AddDrawable(int index, Drawable drawable, long sortId)
        {
            this.drawables[this.drawableIndex].Index = index;
            this.drawables[this.drawableIndex].Drawable = drawable;
            this.drawables[this.drawableIndex].SortId = sortId;

            this.drawableIndex++;

            // Grows as soon as the last slot fills, so the next add always has room. The 64th add
            // resizes the array to 128.
            if (this.drawableIndex >= this.drawables.Length)
            {
                Array.Resize(ref this.drawables, this.drawables.Length * 2);
            }
        }

        /// <summary>
        /// Clears all drawables from this layer.
        /// </summary>
        internal void ClearDrawables()
        {
            // Only resets the count. Old entries stay in the array until later adds overwrite
            // them.
            this.drawableIndex = 0;
        }

        /// <summary>
        /// Draws all drawables on this layer.
        /// </summary>
        internal void Draw()
        {
            // SkipLayer is virtual, so a subclass (the debug layer) can draw while it holds no
            // drawables.
            if (this.SkipLayer)
            {
                return;
            }

            // SetDevice runs before any mesh and RestoreDevice after the last. The pair brackets
            // the sprite batch Begin and End.
            this.SetDevice();

            if (this.drawableIndex > 1)
            {
                // Sorts only the filled range, using DrawableMesh's own comparison. Array.Sort is
                // not stable, so entries that compare equal may swap.
                Array.Sort<DrawableMesh>(this.drawables, 0, this.drawableIndex);
            }

            for (int i = 0; i < this.drawableIndex; i++)
            {
                DrawableMesh dm = this.drawables[i];
                dm.Drawable.DrawBasicUnit(dm.Index);
            }

            this.RestoreDevice();

            // The layer empties after every draw, so drawables must be added again each frame.
            this.ClearDrawables();
        }

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        /// <param name="disposing">A value indicating whether or not the object has been disposed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are harmless; the only effect is setting the flag.
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }

        /// <summary>
        /// Set the layer configuration in graphics device .
        /// </summary>
        protected internal abstract void SetDevice();

        /// <summary>
        /// Set the layer configuration in graphics device .
        /// </summary>
        protected internal abstract void RestoreDevice();
    }
}
