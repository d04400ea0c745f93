/*
 * A wooden beam ledge: the base ledge, placed by angle and height, with the shared ledge material
 * and the timber model.
 */
using WaveEngine.Components.Graphics3D;
using SaveThePrincessProject.Towers.Ledges;

namespace SaveThePrincessProject.Towers.Legdes
{
    /// <summary>
    /// Wooden beam that always accepts landing.
    /// </summary>
    public class Timber : BaseLedge
    {
        public Timber(float angle, float posY, bool hasCoin)
            : base(angle, posY, hasCoin)
        {
            // The entity comes from the base constructor; only material, model and renderer are
            // added here.
            this.entity
                .AddComponent(new MaterialsMap(BaseLedge.material))
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Atrezzo/Timber.wpk"))
                .AddComponent(new ModelRenderer());

            this.type = LedgeType.Timber;
        }
    }
}
