using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Render state. Wraps the render state of the device: culling, depth comparison, blending, filling, viewport,
    /// anisotropic filtering, sampler mode and scissor test.
    /// </summary>
    public sealed class RenderState
    {
        /// <summary>
        /// The state
        /// </summary>
        private IRenderState state;

        /// <summary>
        /// Gets or sets the state for removing polygons.
        /// </summary>
        /// <value>
        /// State for removing polygons.
        /// </value>
        public CullMode CullMode
        {
            get
            {
                return this.state.CullMode;
            }

            set
            {
                this.state.CullMode = value;
            }
        }

        /// <summary>
        ///  Gets or sets the state for depth comparison with the depth stencil buffer. 
        /// </summary>
        /// <value>
        ///  State for depth comparison with the depth stencil buffer.
        /// </value>
        public DepthMode DepthMode
        {
            get
            {
                return this.state.DepthMode;
            }

            set
            {
                this.state.DepthMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the blend state for a render state object.
        /// </summary>
        /// <value>
        /// Blend state for a render state object.
        /// </value>
        public BlendMode BlendMode
        {
            get
            {
                return this.state.BlendMode;
            }

            set
            {
                this.state.BlendMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the state for filling geometry.
        /// </summary>
        /// <value>
        /// State for filling geometry.
        /// </value>
        public FillMode FillMode
        {
            get
            {
                return this.state.FillMode;
            }

            set
            {
                this.state.FillMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the viewport to the render state.
        /// </summary>
        /// <value>
        /// Viewport to the render state.
        /// </value>
        public Viewport Viewport
        {
            get { return this.state.Viewport; }
            set { this.state.Viewport = value; }
        }

        /// <summary>
        /// Gets or sets the level of anisotropic filtering.
        /// </summary>
        /// <value>
        /// Level of anisotropic filtering.
        /// </value>
        public AnisotropyLevel MaxAnisotropy
        {
            get { return this.state.MaxAnisotropy; }
            set { this.state.MaxAnisotropy = value; }
        }

        /// <summary>
        /// Gets or sets sampler mode.
        /// </summary>
        /// <value>
        /// Sampler mode.
        /// </value>
        public AddressMode SamplerMode
        {
            get { return this.state.SamplerMode; }
            set { this.state.SamplerMode = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether scissor test is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if scissor test enabled; otherwise, <c>false</c>.
        /// </value>
        public bool ScissorTestEnabled
        {
            get { return this.state.ScissorTestEnabled; }
            set { this.state.ScissorTestEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the scissor rectangle in the render state.
        /// </summary>
        /// <value>
        /// Scissor rectangle in the render state.
        /// </value>
        public Rectangle ScissorRectangle
        {
            get { return this.state.ScissorRectangle; }
            set { this.state.ScissorRectangle = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderState" /> class.
        /// </summary>
        /// <param name="state">The render state.</param>
        internal RenderState(IRenderState state)
        {
            // Every property forwards straight to this wrapped device state, so there is no local
            // copy to fall out of sync.
            this.state = state;
        }
    }
}
