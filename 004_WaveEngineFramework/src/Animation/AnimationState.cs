namespace WaveEngine.Framework.Animation
{
    /// <summary>
    /// Whether an animation component is playing.
    /// </summary>
    public enum AnimationState
    {
        /// <summary>
        /// Nothing plays.
        /// </summary>
        Stopped,

        /// <summary>
        /// An animation plays.
        /// </summary>
        Playing
    }
}
