namespace WaveEngine.Components.UI
{
    /// <summary>
    /// A texture drawn at the image's size.
    /// </summary>
    public class Image : UIBase
    {
        /// <summary>
        /// Number of images created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="Image"/> class.
        /// </summary>
        /// <param name="imagePath">The texture asset path.</param>
        public Image(string imagePath)
            : base("Image" + instances++, new ImageControl(imagePath))
        {
            this.entity.AddComponent(new ImageControlRenderer());
        }
    }
}
