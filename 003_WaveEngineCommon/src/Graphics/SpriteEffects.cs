using System;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Sprite flips; DontCalculateRotation skips the rotation maths.
    /// </summary>
    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 2,
        DontCalculateRotation = 4
    }
}
