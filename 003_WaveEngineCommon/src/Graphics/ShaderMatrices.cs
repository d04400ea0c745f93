using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// The matrices every effect hands to its shaders.
    /// </summary>
    public struct ShaderMatrices
    {
        public Matrix World;
        public Matrix WorldViewProj;
        public Matrix WorldInverseTranspose;
        public Matrix TextCoordTransform;
    }
}
