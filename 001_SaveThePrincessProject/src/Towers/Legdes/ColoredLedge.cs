/*
 * A brick ledge tinted with one colour. It lets a player collide only when that player's colour
 * equals its own, so players of any other colour pass through.
 */
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Materials;
using SaveThePrincessProject.Towers.Ledges;
using Color = WaveEngine.Common.Graphics.Color;

namespace SaveThePrincessProject.Towers.Legdes
{
    public class ColoredLedge : FixedLedge
    {
        protected BasicMaterial colorMaterial;
        protected Color color;

        public ColoredLedge(float angle, float posY, bool hasCoin, Color color)
            : base(angle, posY, hasCoin)
        {
            this.color = color;
            // Each coloured ledge gets its own material so its tint does not change other ledges;
            // the base class's model with the shared material is taken off first.
            this.entity.RemoveComponent<MaterialsMap>().RemoveComponent<Model>().RemoveComponent<ModelRenderer>();
            this.entity.AddComponent(new MaterialsMap(new BasicMaterial(Commons.Directories.TexturePath + "to_atrezzo_navidad.wpk") 
            {
                LightingEnabled = true,
                AmbientLightColor = Tower.ambientColor
            }))
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Atrezzo/Brick.wpk"))
                .AddComponent(new ModelRenderer());
            // This keeps a handle to the per-ledge material so Initialization can set its diffuse
            // colour.
            this.colorMaterial = this.entity.FindComponent<MaterialsMap>().DefaultMaterial as BasicMaterial;

            // This must run after colorMaterial is assigned, because Initialization writes to it.
            this.Initialization();
        }

        protected void Initialization()
        {
            this.type = LedgeType.Colored;
            this.colorMaterial.DiffuseColor = this.color;
        }

        public override bool CollisionCondition(ref Players.BasePlayer player)
        {
            bool condition = false;
            // This is an exact Color equality test: a player whose colour differs in any channel
            // does not collide.
            if (player.color == this.color)
            {
                condition = true;
            }
            return condition;
        }        
    }
}
