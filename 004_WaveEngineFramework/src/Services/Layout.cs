/*
 * Measures and arranges every UI control in a scene against the full virtual or screen size.
 */
namespace WaveEngine.Framework.Services
{
    using WaveEngine.Common;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework.UI;

    /// <summary>
    /// UI Layout service.
    /// </summary>
    public sealed class Layout : Service
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Layout"/> class.
        /// </summary>
        public Layout()
        {
        }

        /// <summary>
        /// Performs the layout.
        /// </summary>
        /// <param name="scene">The scene.</param>
        public void PerformLayout(Scene scene)
        {
            if (scene == null)
            {
                // A null scene is ignored rather than rejected.
                return;
            }

            float width;
            float height;
            ViewportManager viewportManager = WaveServices.ViewportManager;
            // The virtual resolution is used while the viewport manager is active; otherwise the
            // platform screen size is used.
            if (viewportManager.IsActivated)
            {
                width = viewportManager.VirtualWidth;
                height = viewportManager.VirtualHeight;
            }
            else
            {
                width = WaveServices.Platform.ScreenWidth;
                height = WaveServices.Platform.ScreenHeight;
            }

            // Each entity with a Control is measured and then arranged over the whole area at the
            // origin, and entities without a Control are skipped. For example, a 1280x720 virtual
            // size gives Measure(1280, 720) and Arrange(0, 0, 1280, 720).
            foreach (Entity child in scene.EntityManager.EntityGraph)
            {
                Control control = child.FindComponentOfType<Control>();
                if (control != null)
                {
                    Vector2 size = new Vector2(width, height);

                    control.Measure(size);

                    RectangleF area = new RectangleF(0, 0, width, height);

                    control.Arrange(area);
                }
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
        }
    }
}
