using WaveEngine.Components.Graphics3D;
using SaveThePrincessProject.Towers.Ledges;

namespace SaveThePrincessProject.Towers
{
    /// <summary>
    /// Wooden platform that always accepts landing. It lives in Towers, not in an imported ledge
    /// namespace, so in Segment it is not confused with the Platform service.
    /// </summary>
    public class Platform : BaseLedge
    {
        public Platform(float angle, float posY, bool hasCoin)
            : base(angle, posY, hasCoin)
        {
            this.entity
                .AddComponent(new MaterialsMap(BaseLedge.material))
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Atrezzo/Platform.wpk"))
                .AddComponent(new ModelRenderer());

            this.type = LedgeType.Platform;
        }
    }
}
