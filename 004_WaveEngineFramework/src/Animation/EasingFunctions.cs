namespace WaveEngine.Framework.Animation
{
    /// <summary>
    /// How an animation moves from its start value to its end value.
    /// </summary>
    public enum EasingFunctions
    {
        /// <summary>
        /// At constant speed.
        /// </summary>
        None,

        /// <summary>
        /// Bouncing away from the start value.
        /// </summary>
        Bounce,

        /// <summary>
        /// Bouncing onto the end value.
        /// </summary>
        BounceOut
    }
}
