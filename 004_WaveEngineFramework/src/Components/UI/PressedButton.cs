namespace WaveEngine.Components.UI
{
    /// <summary>
    /// A button that shows another texture while touched.
    /// </summary>
    public class PressedButton : Button
    {
        /// <summary>
        /// Gets or sets the asset path of the texture shown while touched.
        /// </summary>
        public string PressedBackgroundImage
        {
            get { return this.ImageControl.PressedImagePath; }
            set { this.ImageControl.PressedImagePath = value; }
        }
    }
}
