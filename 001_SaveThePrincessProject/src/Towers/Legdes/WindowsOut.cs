/*
 * A window ledge players come out of, drawn with the same window model as WindowsIn and the shared
 * ledge material.
 */
using WaveEngine.Components.Graphics3D;
using SaveThePrincessProject.Towers.Ledges;

namespace SaveThePrincessProject.Towers.Legdes
{
    /// <summary>
    /// Window a player comes out of.
    /// </summary>
    public class WindowsOut : BaseLedge
    {
        public WindowsOut(float angle, float posY, bool hasCoin, int target)
            : base(angle, posY, hasCoin)
        {
            this.entity
                .AddComponent(new MaterialsMap(BaseLedge.material))
                .AddComponent(new Model(Commons.Directories.ModelsPath + "Atrezzo/Window.wpk"))
                .AddComponent(new ModelRenderer());

            // Only this type, WindowOut, tells it apart from a WindowsIn, since both load
            // Window.wpk.
            this.type = LedgeType.WindowOut;
        }
    }
}
