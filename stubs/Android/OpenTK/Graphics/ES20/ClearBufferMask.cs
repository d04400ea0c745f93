// Stands in for OpenTK's OpenTK.Graphics.ES20.ClearBufferMask: the buffers glClear clears.
using System;

namespace OpenTK.Graphics.ES20
{
    /// <summary>Buffers cleared by <see cref="GL.Clear"/>.</summary>
    [Flags]
    public enum ClearBufferMask
    {
        /// <summary>GL_DEPTH_BUFFER_BIT.</summary>
        DepthBufferBit = 0x100,

        /// <summary>GL_COLOR_BUFFER_BIT.</summary>
        ColorBufferBit = 0x4000
    }
}
