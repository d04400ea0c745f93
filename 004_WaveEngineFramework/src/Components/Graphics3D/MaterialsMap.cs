using System.Collections.Generic;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Components.Graphics3D
{
    /// <summary>
    /// The materials a renderer draws an entity's meshes with: by the model's material names, or a
    /// default one.
    /// </summary>
    public class MaterialsMap : Component
    {
        /// <summary>
        /// Number of maps created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialsMap"/> class.
        /// </summary>
        /// <param name="defaultMaterial">The material of every mesh.</param>
        public MaterialsMap(Material defaultMaterial)
            : this(new Dictionary<string, Material>())
        {
            this.DefaultMaterial = defaultMaterial;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialsMap"/> class.
        /// </summary>
        /// <param name="materials">The materials by the model's material names.</param>
        public MaterialsMap(Dictionary<string, Material> materials)
            : base("MaterialsMap" + instances++)
        {
            this.Materials = materials;
        }

        /// <summary>
        /// Gets the material of meshes whose name is not in <see cref="Materials"/>.
        /// </summary>
        public Material DefaultMaterial { get; private set; }

        /// <summary>
        /// Gets the materials by material name.
        /// </summary>
        public Dictionary<string, Material> Materials { get; private set; }

        /// <summary>
        /// Gets the material for a material name.
        /// </summary>
        /// <param name="name">The material name.</param>
        /// <returns>The material, or null.</returns>
        internal Material GetMaterial(string name)
        {
            Material material;
            return this.Materials.TryGetValue(name, out material) ? material : this.DefaultMaterial;
        }

        /// <summary>
        /// Loads the materials' textures.
        /// </summary>
        protected override void Initialize()
        {
            if (!object.ReferenceEquals(this.DefaultMaterial, null))
            {
                this.DefaultMaterial.Initialize(this.Assets);
            }

            foreach (Material material in this.Materials.Values)
            {
                material.Initialize(this.Assets);
            }
        }
    }
}
