/*
 * A plain brick ledge that uses the shared ledge material and the default CollisionCondition,
 * which allows contact by any player.
 */
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using Color = WaveEngine.Common.Graphics.Color;
using WaveEngine.Materials;
using WaveEngine.Common.Graphics;
using WaveEngine.Framework.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Managers;
using SaveThePrincessProject.Towers.Ledges;

namespace SaveThePrincessProject.Towers.Legdes
{
    public class FixedLedge : BaseLedge
    {
        public FixedLedge(float angle, float posY, bool hasCoin)
            : base(angle, posY, hasCoin)
        {
            // ColoredLedge removes these three components and adds its own, so the order and types
            // here must match what it removes.
            this.entity
                .AddComponent(new MaterialsMap(BaseLedge.material))
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Atrezzo/Brick.wpk"))
                .AddComponent(new ModelRenderer());

            this.type = LedgeType.Fixed;
        }
    }
}
