namespace WaveEngine.Framework
{
    /// <summary>
    /// The manager that updates a behavior.
    /// </summary>
    public enum FamilyType
    {
        /// <summary>
        /// Updated by the behavior manager.
        /// </summary>
        Default,

        /// <summary>
        /// Updated by the physics manager after its simulation step.
        /// </summary>
        Physics
    }
}
