using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// The device's fixed-function state.
    /// </summary>
    public interface IRenderState
    {
        /// <summary>
        /// Gets or sets which faces are culled.
        /// </summary>
        CullMode CullMode { get; set; }

        /// <summary>
        /// Gets or sets the depth test and write.
        /// </summary>
        DepthMode DepthMode { get; set; }

        /// <summary>
        /// Gets or sets the blending.
        /// </summary>
        BlendMode BlendMode { get; set; }

        /// <summary>
        /// Gets or sets how triangles are filled.
        /// </summary>
        FillMode FillMode { get; set; }

        /// <summary>
        /// Gets or sets the viewport.
        /// </summary>
        Viewport Viewport { get; set; }

        /// <summary>
        /// Gets or sets the maximum anisotropy.
        /// </summary>
        AnisotropyLevel MaxAnisotropy { get; set; }

        /// <summary>
        /// Gets or sets the texture sampling.
        /// </summary>
        AddressMode SamplerMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the scissor test is on.
        /// </summary>
        bool ScissorTestEnabled { get; set; }

        /// <summary>
        /// Gets or sets the scissor rectangle.
        /// </summary>
        Rectangle ScissorRectangle { get; set; }
    }
}
