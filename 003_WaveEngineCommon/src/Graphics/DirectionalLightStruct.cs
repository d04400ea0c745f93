using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Directional light as shaders read it; each Vector3 is padded to a 16 byte row.
    /// </summary>
    public struct DirectionalLightStruct
    {
        public Vector3 Direction;
        private float padding1;

        public Vector3 Color;
        private float padding2;
    }
}
