using WaveEngine.Common.Graphics;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Shader Technique class. Each Technique is a different combination of Vertex and Pixel Shaders. This means allows to have different
    /// shaders combinations. Each Technique can have different paramters, see the properties.
    /// </summary>
    public class ShaderTechnique
    {
        /// <summary>
        /// The name of the technique, you can have custom set of technique combinations of shaders.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The name of the VertexShader file inside the material folder
        /// </summary>
        public string VertexShader { get; private set; }

        /// <summary>
        /// The name of the PixelShader inside the material folder,
        /// </summary>
        public string PixelShader { get; private set; }

        /// <summary>
        /// The vertex format used by the technique
        /// </summary>
        public VertexBufferFormat VertexFormat { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShaderTechnique" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="vertexShader">The vertex shader.</param>
        /// <param name="pixelShader">The pixel shader.</param>
        /// <param name="vertexFormat">The vertex format.</param>
        public ShaderTechnique(string name, string vertexShader, string pixelShader, VertexBufferFormat vertexFormat)
        {
            // The VertexShader and PixelShader names become part of the embedded resource names
            // that Material builds, so they must match the shader file names without their
            // extensions.
            this.Name = name;
            this.VertexShader = vertexShader;
            this.PixelShader = pixelShader;
            this.VertexFormat = vertexFormat;
        }
    }
}
