using System.Reflection;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Graphics.VertexFormats;
using WaveEngine.Common.IO;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Line batch effect.
    /// </summary>
    internal class LineBatchEffect : Effect
    {
        /// <summary>
        /// Gets the current technique.
        /// </summary>
        public override string CurrentTechnique
        {
            get
            {
                // This name must match the technique name registered in the constructor.
                return "LineBatchEffect";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineBatchEffect"/> class.
        /// </summary>
        public LineBatchEffect()
        {
            var assembly = Assembly.GetAssembly(this.GetType());
            // The shader sources are embedded resources looked up by their full manifest name, so
            // renaming the files or the namespace breaks loading.
            string vertexShaderCode = ResourceLoader.GetEmbeddedTextFile(assembly, "WaveEngineOUYA.Framework.Graphics.Shaders.LineBatchvsLineBatch.vert");
            string pixelShaderCode = ResourceLoader.GetEmbeddedTextFile(assembly, "WaveEngineOUYA.Framework.Graphics.Shaders.LineBatchpsLineBatch.frag");

            // The vertex format here must match the VertexPositionColor data that LineBatch3D
            // uploads.
            WaveServices.GraphicsDevice.CreateTechnique(this, "LineBatchEffect", vertexShaderCode, pixelShaderCode, VertexPositionColor.VertexFormat);
        }

        /// <summary>
        /// Sets the effect parameters.
        /// </summary>
        /// <param name="cached">Indica si los parámetros del efecto permanecen en cache con objeto de aumentar el rendimiento.</param>
        public override void SetParameters(bool cached)
        {
        }        
    }
}
