using System;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace SaveThePrincessProject.Skybox
{
    /// <summary>
    /// Draws a cube from the inside with a cube texture, each point coloured by its direction from
    /// the centre.
    /// </summary>
    public class SkyboxMaterial : Material
    {
        /// <summary>
        /// The shader technique descriptors.
        /// </summary>
        private static ShaderTechnique[] techniques = new ShaderTechnique[]
        {
            new ShaderTechnique("Skybox", "SkyboxvsSkybox", "SkyboxpsSkybox", VertexPositionNormalTexture.VertexFormat),
        };

        /// <summary>
        /// The cube texture path.
        /// </summary>
        private string cubeMapPath;

        /// <summary>
        /// The cube texture, loaded in Initialize.
        /// </summary>
        private TextureCube cubeMap;

        /// <summary>
        /// Initializes a new instance of the <see cref="SkyboxMaterial"/> class.
        /// </summary>
        /// <param name="cubeMapPath">The cube texture path.</param>
        /// <param name="layerType">The layer it draws in.</param>
        public SkyboxMaterial(string cubeMapPath, Type layerType)
            : base(layerType)
        {
            this.cubeMapPath = cubeMapPath;
            this.InitializeTechniques(techniques);
        }

        /// <summary>
        /// Gets the technique name.
        /// </summary>
        public override string CurrentTechnique
        {
            get { return techniques[0].Name; }
        }

        /// <summary>
        /// Loads the cube texture.
        /// </summary>
        /// <param name="assets">The assets.</param>
        public override void Initialize(AssetsContainer assets)
        {
            this.cubeMap = assets.LoadAsset<TextureCube>(this.cubeMapPath);
        }

        /// <summary>
        /// Binds the cube texture to slot 0.
        /// </summary>
        /// <param name="cached">Whether the parameters are unchanged.</param>
        public override void SetParameters(bool cached)
        {
            base.SetParameters(cached);

            if (!cached)
            {
                this.graphicsDevice.SetTexture(this.cubeMap, 0);
            }
        }
    }
}
