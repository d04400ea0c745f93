using System;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Buffers to clear; Color is Target and DepthBuffer is ZBuffer under another name.
    /// </summary>
    [Flags]
    public enum ClearFlags
    {
        Target = 1,
        Color = Target,
        ZBuffer = 2,
        DepthBuffer = ZBuffer
    }
}
