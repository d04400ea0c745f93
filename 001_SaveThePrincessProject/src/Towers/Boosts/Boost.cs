using System;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Materials;
using Color = WaveEngine.Common.Graphics.Color;
using Math = System.Math;

namespace SaveThePrincessProject.Towers.Boosts
{
    /// <summary>
    /// A present placed by angle and height just outside the tower; its colour tells its type.
    /// Taking it hides it until Reset.
    /// </summary>
    public class Boost : IDisposable
    {
        public static Color BoostNoneColor = Color.White;
        public static Color BoostShortColor = Color.LightBlue;
        public static Color BoostMediumColor = Color.Yellow;
        public static Color BoostLargeColor = Color.Red;

        /// <summary>
        /// Shared naming counter; Dispose on any boost resets it for all.
        /// </summary>
        public static int instances = 0;

        public Entity entity;
        public BoostType type;

        public Boost(float angle, float posY, BoostType type)
        {
            this.type = type;
            float rad = MathHelper.ToRadians(angle);
            this.entity = new Entity("Boost" + (instances++))
                .AddComponent(new Transform3D
                {
                    Position = new Vector3((float)Math.Sin(rad) * (Segment.radio + 1.5f), posY, (float)Math.Cos(rad) * (Segment.radio + 1.5f)),
                    Rotation = new Vector3(0, rad, 0)
                })
                .AddComponent(Model.CreateCube(1.5f))
                .AddComponent(new MaterialsMap(new BasicMaterial(Boost.GetColor(type), DefaultLayers.Opaque)))
                .AddComponent(new ModelRenderer());
        }

        /// <summary>
        /// The colour of a boost type; XLARGE shares LARGE's.
        /// </summary>
        public static Color GetColor(BoostType type)
        {
            switch (type)
            {
                case BoostType.SHORT:
                    return BoostShortColor;
                case BoostType.MEDIUM:
                    return BoostMediumColor;
                case BoostType.LARGE:
                case BoostType.XLARGE:
                    return BoostLargeColor;
                default:
                    return BoostNoneColor;
            }
        }

        public void Take()
        {
            this.entity.IsVisible = false;
        }

        public void Reset()
        {
            this.entity.IsVisible = true;
        }

        public void Dispose()
        {
            instances = 0;
        }
    }
}
