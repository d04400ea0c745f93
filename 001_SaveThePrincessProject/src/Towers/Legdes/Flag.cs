/*
 * A flag pole ledge: the base ledge, placed by angle and height, with the shared ledge material
 * and the flag model.
 */
using WaveEngine.Components.Graphics3D;
using SaveThePrincessProject.Towers.Ledges;

namespace SaveThePrincessProject.Towers.Legdes
{
    /// <summary>
    /// Flag pole ledge that always accepts landing.
    /// </summary>
    public class Flag : BaseLedge
    {
        public Flag(float angle, float posY, bool hasCoin)
            : base(angle, posY, hasCoin)
        {
            // Adds to the entity that the base constructor built from angle, height and coin.
            this.entity
                .AddComponent(new MaterialsMap(BaseLedge.material))
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Atrezzo/Flag.wpk"))
                .AddComponent(new ModelRenderer());

            this.type = LedgeType.Flag;
        }
    }
}
