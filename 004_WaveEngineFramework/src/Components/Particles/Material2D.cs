using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Particles
{
    /// <summary>
    /// The material a 2D particle renderer draws with.
    /// </summary>
    public class Material2D : Component
    {
        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="Material2D"/> class.
        /// </summary>
        /// <param name="material">The material.</param>
        public Material2D(Material material)
            : base("Material2D" + instances++)
        {
            this.Material = material;
        }

        /// <summary>
        /// Gets the material.
        /// </summary>
        internal Material Material { get; private set; }

        /// <summary>
        /// Loads the material's textures.
        /// </summary>
        protected override void Initialize()
        {
            this.Material.Initialize(this.Assets);
        }
    }
}
