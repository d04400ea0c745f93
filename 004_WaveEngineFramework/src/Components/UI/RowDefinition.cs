namespace WaveEngine.Components.UI
{
    /// <summary>
    /// A row of a grid.
    /// </summary>
    public class RowDefinition
    {
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        public GridLength Height { get; set; }
    }
}
