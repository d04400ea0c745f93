/*
 * A red brick ledge that breaks under Batman- or SantaClaus-type players. The first such contact
 * marks it broken, plays the break sound and activates the entity. Activation lets its
 * FallBehavior drop it one segment height. Reset puts it back at its height as unbroken.
 */
using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Components.Particles;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Physics3D;
using WaveEngine.Framework.Sound;
using WaveEngine.Materials;
using Math = System.Math;
using Color = WaveEngine.Common.Graphics.Color;

namespace SaveThePrincessProject.Towers.Ledges
{
    public class BreakableLedge : BaseLedge
    {
        protected static BasicMaterial breakableMaterial = new BasicMaterial(Commons.Directories.TexturePath + "to_atrezzo_navidad.wpk")
        {
            LightingEnabled = true,
            AmbientLightColor = Tower.ambientColor,
            DiffuseColor = Color.Red
        };

        private bool broken;
        /// <summary>
        /// This keeps the construction height so that Reset can put the ledge back there.
        /// </summary>
        private float posY;

        public BreakableLedge(float angle, float posY, bool hasCoin)
            : base(angle, posY, false)
        {
            this.posY = posY;
            this.entity
                .AddComponent(new MaterialsMap(breakableMaterial))
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Atrezzo/Brick.wpk"))
                .AddComponent(new ModelRenderer());

            this.Initialization();
        }

        protected void Initialization()
        {
            this.type = LedgeType.Breakable;
            // Dropping the collider takes the ledge out of collider-based checks. Keeping the
            // entity inactive keeps FallBehavior idle until the ledge breaks.
            this.entity.RemoveComponent<BoxCollider>();
            this.entity.AddComponent(new Legdes.FallBehavior());
            this.entity.IsActive = false;

            this.broken = false;
        }

        public override bool CollisionCondition(ref Players.BasePlayer player)
        {
            bool collision = false;
            if (!this.broken)
            {
                if (player.type == Players.BasePlayer.PlayerType.Batman || player.type == Players.BasePlayer.PlayerType.SantaClaus)
                {
                    this.broken = true;
                    this.entity.IsActive = true;
                    Managers.SoundsManager.Instance.PlaySound(Managers.SOUNDS.Broken);
                }
                // Any contact while unbroken counts, including the contact that breaks the ledge.
                // After that it returns false.
                collision = true;
            }
            return collision;
        }

        public override void Reset()
        {
            // Puts the fallen ledge back at its height, shown, with a FallBehavior that has not
            // fallen yet.
            this.position.Y = this.posY;
            // The position field still holds the construction position, so only Y needs restoring
            // before it is written back.
            this.Position = this.position;
            this.entity.IsVisible = true;
            this.entity.IsActive = false;
            this.entity.RemoveComponent<Legdes.FallBehavior>();
            // A fresh FallBehavior starts unbroken with zero velocity. It takes its landing height
            // from the restored Y when its dependencies resolve.
            this.entity.AddComponent(new Legdes.FallBehavior());
            this.broken = false;
        }
    }
}
