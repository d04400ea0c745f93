/*
 * Groups one sprite's draw parameters into a value struct of public fields; assignment copies it,
 * so editing a copy leaves the original unchanged.
 */
using OpenTK.Graphics.ES20;

using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;

using Android.Opengl;

namespace WaveEngine.Adapter.Graphics
{
    /// <summary>
    /// Settings of a sprite to draw.
    /// </summary>
    internal struct SpriteSettings
    {
        public Vector4 Source;
        public Vector4 Destination;
        public Vector2 Origin;
        public float Rotation;
        public float Depth;
        public SpriteEffects Effects;
        public Color Color;
    }
}
