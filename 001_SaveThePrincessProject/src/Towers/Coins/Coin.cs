/*
 * A collectable coin is placed on a ring Segment.radio + 1.5 units from the tower axis, at a given
 * angle and height. It is turned to face outward and spun about Y by a Spinner. All coins share
 * one static material. A static counter gives each coin a distinct entity name, and Dispose sets
 * that counter back to 0. CoinCollectedArgs carries a coin count and a combo index for collection
 * events.
 */
using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;
using Color = WaveEngine.Common.Graphics.Color;
using Math = System.Math;

namespace SaveThePrincessProject.Towers.Coins
{
    public class Coin : BaseDecorator, IDisposable
    {
        public static readonly float DefaultDistance = 1.5f;
        public static int instance = 0;
        private static BasicMaterial material = new BasicMaterial(Commons.Directories.TexturePath + "coinTexture.wpk")
        {
            LightingEnabled = true,
            AmbientLightColor = Color.White
        };

        public Vector3 Position;

        public Coin(float angle, float posY)
        {
            // Angle 90 gives sin 1 and cos 0, so the coin sits at x = radio + 1.5, z = 0. Angle 0
            // puts it on the +Z axis.
            float rad = MathHelper.ToRadians(angle);
            this.entity = new Entity("Coin" + (instance++))
                .AddComponent(new Transform3D
                {
                    Position = new Vector3((float)Math.Sin(rad) * (Segment.radio + DefaultDistance), posY, (float)Math.Cos(rad) * (Segment.radio + DefaultDistance)),
                    Rotation = new Vector3(0, rad, 0)
                })
                .AddComponent(new BoxCollider())
                .AddComponent(new Spinner { IncreaseY = 2.5f })
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Coins/coin.wpk"))
                .AddComponent(new ModelRenderer())
                .AddComponent(new MaterialsMap(material));

            // Vector3 is a struct, so this stores the spawn position and does not follow later
            // moves of the transform.
            this.Position = this.entity.FindComponent<Transform3D>().Position;
        }

        public void Dispose()
        {
            // This resets the counter that is shared by all coins, so names start again from
            // "Coin0".
            instance = 0;
        }
    }

    public class CoinCollectedArgs : EventArgs
    {
        public int coins;
        public int comboIndex;

        public CoinCollectedArgs(int coins, int comboIdx)
        {
            this.coins = coins;
            this.comboIndex = comboIdx;
        }
    }
}
