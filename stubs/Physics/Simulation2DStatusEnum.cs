// Stands in for the physics engine's 2D simulation states.
namespace WaveEngine.Physics
{
    /// <summary>State of a <see cref="Simulation2D"/>.</summary>
    public enum Simulation2DStatusEnum
    {
        /// <summary>No world yet, or it was destroyed.</summary>
        NonInitialized,

        /// <summary>The world advances on each update.</summary>
        Running,

        /// <summary>The world keeps still until resumed.</summary>
        Paused,
    }
}
