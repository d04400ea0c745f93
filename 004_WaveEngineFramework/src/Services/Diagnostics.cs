/*
 * Collects rendering statistics in static counters and drives a fixed set of diagnostic
 * components. Rendering code elsewhere increments the counters, as GraphicsDevice does with
 * CallDraw on each draw, and Reset zeroes them. Initialize must run before Update or Draw do
 * anything. It uploads a one-pixel white texture, then creates and initializes the components,
 * which Update and Draw forward to in list order.
 */
namespace WaveEngine.Framework.Services
{
    using System;
    using System.Collections.Generic;
    using WaveEngine.Common;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Framework.Diagnostic;
    using WaveEngine.Framework.Graphics;

    /// <summary>
    /// Diagnostic service.
    /// </summary>
    public sealed class Diagnostics : UpdatableService, IDisposable
    {
        /// <summary>
        /// These counters are static, so any renderer can increment them without a reference to the
        /// service. They keep accumulating until Reset clears them.
        /// </summary>
        internal static int CallDraw;
        internal static int Batched;
        internal static int VisibleMeshes;
        internal static int Culled;
        internal static int Evaluations;
        internal static int Occluded;

        /// <summary>
        /// A shared one-pixel white texture, created and uploaded by Initialize. It is null until
        /// then.
        /// </summary>
        internal static Texture2D WhitePixel;

        private GraphicsDevice graphicsDevice;
        private List<DiagnosticComponent> diagnosticComponents;

        internal Diagnostics(GraphicsDevice graphicsDevice)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphics");
            }

            this.graphicsDevice = graphicsDevice;
            // The list starts empty, so Update and Draw do nothing until Initialize fills it.
            this.diagnosticComponents = new List<DiagnosticComponent>();
        }

        /// <summary>
        /// Updates the service using the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update(TimeSpan gameTime)
        {
            foreach (DiagnosticComponent diagnosticComponent in this.diagnosticComponents)
            {
                diagnosticComponent.Update(gameTime);
            }
        }

        /// <summary>
        /// Draws the specified sprite batch with the specified game time.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        /// <param name="gameTime">The game time.</param>
        public void Draw(SpriteBatch spriteBatch, TimeSpan gameTime)
        {
            foreach (DiagnosticComponent diagnosticComponent in this.diagnosticComponents)
            {
                diagnosticComponent.Draw(spriteBatch, gameTime);
            }
        }

        /// <summary>
        /// Zeroes all six counters, so their values cover only the span since the last call.
        /// </summary>
        internal void Reset()
        {
            CallDraw = 0;
            Batched = 0;
            VisibleMeshes = 0;
            Evaluations = 0;
            Culled = 0;
            Occluded = 0;
        }

        /// <summary>
        /// Releases all resources
        /// </summary>
        public void Dispose()
        {
            // Only empties the component list, after which Update and Draw do nothing.
            this.diagnosticComponents.Clear();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // One mip level holding four bytes, all 255, makes a 1x1 opaque white pixel. It is
            // uploaded through this instance's texture manager before any use.
            WhitePixel = new Texture2D() { Width = 1, Height = 1, Levels = 1, Data = new byte[][][] { new byte[][] { new byte[] { 255, 255, 255, 255 } } } };
            this.graphicsDevice.Textures.UploadTexture(WhitePixel);

            // The components are given the device registered in WaveServices. Each is then
            // initialized in the order it was added: FpsCounter, Timers, Labels.
            GraphicsDevice registeredDevice = WaveServices.GetService<GraphicsDevice>();
            this.diagnosticComponents.Add(new FpsCounter(registeredDevice));
            this.diagnosticComponents.Add(new Timers(registeredDevice));
            this.diagnosticComponents.Add(new Labels(registeredDevice));

            foreach (DiagnosticComponent diagnosticComponent in this.diagnosticComponents)
            {
                diagnosticComponent.Initialize();
            }
        }
    }
}
