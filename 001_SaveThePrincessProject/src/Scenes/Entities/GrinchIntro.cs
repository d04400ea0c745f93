/*
 * Builds the title-screen Grinch as a GUI-layer sprite from the UI atlas, pinned by its
 * bottom-right corner near the screen's lower right.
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
    /// The Grinch on the title screen, standing on the bottom right corner.
    /// </summary>
    public class GrinchIntro : BaseDecorator
    {
        public GrinchIntro()
        {
            // Origin (1, 1) anchors the bottom-right corner at X, Y: 20 units from the right edge
            // and 100 above the bottom, whatever the sprite's size.
            this.entity = new Entity("GrinchIntro")
                .AddComponent(new Transform2D()
                {
                    Origin = new Vector2(1, 1),
                    X = WaveServices.ViewportManager.VirtualWidth - 20,
                    Y = WaveServices.ViewportManager.VirtualHeight - 100
                })
                .AddComponent(new SpriteAtlas(Directories.UIPath + "UIAtlas.wpk", "GrinchIntro"))
                .AddComponent(new SpriteAtlasRenderer(DefaultLayers.GUI));
        }
    }
}
