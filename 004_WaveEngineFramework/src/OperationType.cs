namespace WaveEngine.Framework
{
    /// <summary>
    /// How a child's property value combines with its parent's.
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// The values are added.
        /// </summary>
        Add,

        /// <summary>
        /// The values are multiplied.
        /// </summary>
        Multiply
    }
}
