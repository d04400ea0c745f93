using OpenTK.Graphics.ES20;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

namespace WaveEngine.Adapter.Graphics
{
    /// <summary>
    /// The GL pipeline state: each value set is applied to GL at once.
    /// </summary>
    public class RenderState : IRenderState
    {
        private Adapter adapter;
        private CullMode cullMode;
        private DepthMode depthMode;
        private BlendMode blendMode;
        private Viewport viewport;
        private bool scissorTestEnabled;
        private Rectangle scissorRectangle;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderState" /> class: opaque, depth-tested
        /// drawing without culling over the whole screen.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public RenderState(Adapter adapter)
        {
            this.adapter = adapter;
            GL.DepthFunc(All.Lequal);
            this.CullMode = CullMode.None;
            this.DepthMode = DepthMode.Default;
            this.BlendMode = BlendMode.Opaque;
            this.Viewport = new Viewport(0, 0, adapter.Width, adapter.Height);
            this.ScissorTestEnabled = false;
        }

        /// <summary>
        /// Gets or sets the faces culled: none, or the counter-clockwise ones.
        /// </summary>
        public CullMode CullMode
        {
            get
            {
                return this.cullMode;
            }

            set
            {
                this.cullMode = value;
                this.Toggle(All.CullFace, value == CullMode.CullCounterClockwiseFace);
                GL.CullFace(All.Front);
            }
        }

        /// <summary>
        /// Gets or sets the depth mode: no depth test, test only, or test and write (Default).
        /// </summary>
        public DepthMode DepthMode
        {
            get
            {
                return this.depthMode;
            }

            set
            {
                this.depthMode = value;
                this.Toggle(All.DepthTest, value != DepthMode.None);
                GL.DepthMask(value == DepthMode.ZReadWrite || value == DepthMode.Default);
            }
        }

        /// <summary>
        /// Gets or sets the blend mode. AlphaBlend expects premultiplied colours; Alpha and
        /// NonPremultiplied scale the source by its alpha.
        /// </summary>
        public BlendMode BlendMode
        {
            get
            {
                return this.blendMode;
            }

            set
            {
                this.blendMode = value;
                this.Toggle(All.Blend, value != BlendMode.Opaque);
                switch (value)
                {
                    case BlendMode.AlphaBlend:
                        GL.BlendFunc(All.One, All.OneMinusSrcAlpha);
                        break;
                    case BlendMode.Additive:
                        GL.BlendFunc(All.SrcAlpha, All.One);
                        break;
                    default:
                        GL.BlendFunc(All.SrcAlpha, All.OneMinusSrcAlpha);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the fill mode; OpenGL ES fills only solid.
        /// </summary>
        public FillMode FillMode { get; set; }

        /// <summary>
        /// Gets or sets the viewport, with its origin at the top left of the screen.
        /// </summary>
        public Viewport Viewport
        {
            get
            {
                return this.viewport;
            }

            set
            {
                this.viewport = value;
                GL.Viewport((int)value.X, this.adapter.Height - (int)(value.Y + value.Height), (int)value.Width, (int)value.Height);
            }
        }

        /// <summary>
        /// Gets or sets the anisotropy level (kept; OpenGL ES 2.0 has no anisotropic filtering).
        /// </summary>
        public AnisotropyLevel MaxAnisotropy { get; set; }

        /// <summary>
        /// Gets or sets the sampler mode (kept; each effect carries its own).
        /// </summary>
        public AddressMode SamplerMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether drawing is clipped to the scissor rectangle.
        /// </summary>
        public bool ScissorTestEnabled
        {
            get
            {
                return this.scissorTestEnabled;
            }

            set
            {
                this.scissorTestEnabled = value;
                this.Toggle(All.ScissorTest, value);
            }
        }

        /// <summary>
        /// Gets or sets the scissor rectangle, with its origin at the top left of the screen.
        /// </summary>
        public Rectangle ScissorRectangle
        {
            get
            {
                return this.scissorRectangle;
            }

            set
            {
                this.scissorRectangle = value;
                GL.Scissor(value.X, this.adapter.Height - (value.Y + value.Height), value.Width, value.Height);
            }
        }

        private void Toggle(All capability, bool enabled)
        {
            if (enabled)
            {
                GL.Enable(capability);
            }
            else
            {
                GL.Disable(capability);
            }
        }
    }
}
