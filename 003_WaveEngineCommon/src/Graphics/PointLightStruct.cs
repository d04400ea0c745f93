using WaveEngine.Common.Math;

namespace WaveEngine.Common.Graphics
{
    /// <summary>
    /// Point light as shaders read it; each Vector3 and the float after it fill a 16 byte row.
    /// </summary>
    public struct PointLightStruct
    {
        public Vector3 Position;
        public float Attenuation;

        public Vector3 Color;
        public float Falloff;
    }
}
