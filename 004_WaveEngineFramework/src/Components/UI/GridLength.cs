namespace WaveEngine.Components.UI
{
    /// <summary>
    /// The length of a grid row or column.
    /// </summary>
    public struct GridLength
    {
        /// <summary>
        /// The value.
        /// </summary>
        public float Value;

        /// <summary>
        /// The unit of the value.
        /// </summary>
        public GridUnitType GridUnitType;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridLength"/> struct.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="type">The unit of the value.</param>
        public GridLength(float value, GridUnitType type)
        {
            this.Value = value;
            this.GridUnitType = type;
        }
    }
}
