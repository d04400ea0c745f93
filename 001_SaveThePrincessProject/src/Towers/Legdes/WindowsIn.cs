using WaveEngine.Components.Graphics3D;
using SaveThePrincessProject.Towers.Ledges;

namespace SaveThePrincessProject.Towers.Legdes
{
    /// <summary>
    /// Window a player lands in; the jump restarts from the player's previous base height.
    /// </summary>
    public class WindowsIn : BaseLedge
    {
        public WindowsIn(float angle, float posY, bool hasCoin, int goTo)
            : base(angle, posY, hasCoin)
        {
            this.entity
                .AddComponent(new MaterialsMap(BaseLedge.material))
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Atrezzo/Window.wpk"))
                .AddComponent(new ModelRenderer());

            this.type = LedgeType.WindowIn;
        }
    }
}
