using System;
using WaveEngine.Common;
using WaveEngine.Common.Attributes;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework
{
    /// <summary>
    /// Represent a component that can be drawed in a screen
    /// </summary>
    public abstract class Drawable : Component, IDisposable
    {
        /// <summary>
        /// Holds the number of created Drawable instances.
        /// </summary>
        private static int instances = 0;

        /// <summary>
        /// Value that indicates whether draws this instance.
        /// </summary>
        private bool isVisible;

        /// <summary>
        /// Number of total drawables since application has started.
        /// </summary>
        private static long nDrawables;

        /// <summary>
        /// Initializes a new instance of the Drawable class.
        /// </summary>
        protected Drawable()
            : this("Drawable" + instances)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Drawable class.
        /// </summary>
        /// <param name="name">Name of this instance.</param>
        protected Drawable(string name)
            : base(name)
        {
            // The count includes named instances, and a default name uses the value before this
            // increment. After two drawables, the next default name is "Drawable2".
            instances++;
            this.isVisible = true;
            // The initial SortId is global creation order: the first drawable gets 0, the second
            // 1. It is a long so it keeps growing for the whole run.
            this.SortId = nDrawables++;
        }

        /// <summary>
        /// Finalizes an instance of the Drawable class.
        /// </summary>
        ~Drawable()
        {
            // disposing is false here, so overrides must release only their own unmanaged
            // resources.
            this.Dispose(false);
        }

        /// <summary>
        /// Gets or sets a value indicating whether draws this instance.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // Owner must be set before reading. A hidden owner hides this drawable whatever
                // its own flag says. The setter changes only the own flag.
                return this.Owner.IsVisible && this.isVisible;
            }

            set
            {
                this.isVisible = value;
            }
        }

        /// <summary>
        /// Gets GraphicsContext.
        /// </summary>
        protected GraphicsDevice GraphicsDevice { get; private set; }

        /// <summary>
        /// Gets the order this is drawed in its layer.
        /// </summary>
		public long SortId { get; protected set; }

        /// <summary>
        /// Implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) has already released everything, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// This method draws a <see cref="Drawable"/>.
        /// </summary>
        /// <param name="gameTime">Game's time elapsed from last frame.</param>
        internal void BaseDraw(TimeSpan gameTime)
        {
            // A hidden parent with SpreadVisibleProperty set suppresses drawing even when the
            // owner itself is visible.
            var actualParent = this.Owner.Parent;
            if (actualParent != null 
                && actualParent.SpreadVisibleProperty 
                && !actualParent.IsVisible)
            {
                return;
            }

            if (this.IsVisible)
            {
                this.CoreDraw(gameTime);
            }
        }

        /// <summary>
        /// Sets GraphicsContext.
        /// </summary>
        /// <param name="graphicsDevice">The GraphicsDevice</param>
        internal void SetGraphicsDevice(GraphicsDevice graphicsDevice)
        {
            this.GraphicsDevice = graphicsDevice;
        }

        /// <summary>
        /// Contains the drawing logic.
        /// </summary>
        /// <param name="gameTime">Game's time elapsed from last frame.</param>
        internal abstract void CoreDraw(TimeSpan gameTime);

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        /// <param name="disposing">A value indicating whether it is disposing (true) or finalizing (false).</param>
        protected internal abstract void Dispose(bool disposing);

        /// <summary>
        /// Draws a specific basic unit.
        /// </summary>
        /// <param name="parameter">Interger that identify the basic unit to be drawn.</param>
        protected internal abstract void DrawBasicUnit(int parameter);
    }
}
