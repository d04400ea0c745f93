/*
 * Builds the title-screen Santa as a GUI-layer sprite from the UI atlas, pinned by its bottom-left
 * corner near the screen's lower left.
 */
namespace SaveThePrincessProject.Scenes.Entities
{
    using SaveThePrincessProject.Commons;
    using WaveEngine.Common.Math;
    using WaveEngine.Components.Graphics2D;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Framework.Services;

    /// <summary>
    /// Santa Claus on the title screen, standing on the bottom left corner.
    /// </summary>
    public class SantaIntro : BaseDecorator
    {
        public SantaIntro()
        {
            // Origin (0, 1) anchors the bottom-left corner at X, Y: 20 units from the left edge
            // and 100 above the bottom, mirroring GrinchIntro.
            this.entity = new Entity("SantaIntro")
                .AddComponent(new Transform2D()
                {
                    Origin = new Vector2(0, 1),
                    X = 20,
                    Y = WaveServices.ViewportManager.VirtualHeight - 100
                })
                .AddComponent(new SpriteAtlas(Directories.UIPath + "UIAtlas.wpk", "SantaIntro"))
                .AddComponent(new SpriteAtlasRenderer(DefaultLayers.GUI));
        }
    }
}
