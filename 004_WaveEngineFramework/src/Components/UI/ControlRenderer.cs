using WaveEngine.Common.Math;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.UI
{
    /// <summary>
    /// Base of the UI renderers, which draw on the GUI layer; a child entity's transform is
    /// relative to its parents'.
    /// </summary>
    internal abstract class ControlRenderer : Drawable2D
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlRenderer"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected ControlRenderer(string name)
            : base(name, DefaultLayers.GUI)
        {
        }

        /// <summary>
        /// Gets the position, scale and opacity of the owner on the virtual screen, through its parents.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="opacity">The opacity.</param>
        protected void GetScreenTransform(out Vector2 position, out Vector2 scale, out float opacity)
        {
            position = Vector2.Zero;
            scale = Vector2.One;
            opacity = 1;
            for (Entity entity = this.Owner; entity != null; entity = entity.Parent)
            {
                Transform2D transform = entity.FindComponent<Transform2D>();
                position = position + new Vector2(transform.X, transform.Y);
                scale = new Vector2(scale.X * transform.XScale, scale.Y * transform.YScale);
                opacity *= transform.Opacity;
            }
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">Whether it is disposing.</param>
        protected internal override void Dispose(bool disposing)
        {
        }
    }
}
