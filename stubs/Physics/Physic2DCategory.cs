// Stands in for the physics engine's 2D collision categories: bit flags a body is in and collides with.
using System;

namespace WaveEngine.Physics
{
    /// <summary>2D collision categories.</summary>
    [Flags]
    public enum Physic2DCategory
    {
        /// <summary>The first category.</summary>
        Cat1 = 1,

        /// <summary>Every category.</summary>
        All = -1,
    }
}
