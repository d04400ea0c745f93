/*
 * Sets up the game at startup. It activates a 480 by 800 virtual viewport with uniform stretching.
 * It then adds SantaClausJumpScene to the screen layers and applies the change.
 */
namespace SaveThePrincessProject
{
    using SaveThePrincessProject.Scenes;
    using WaveEngine.Common;
    using WaveEngine.Framework.Services;

    public class Game : WaveEngine.Framework.Game
    {        
        public Game()
        {
        }

        public override void Initialize(IApplication application)
        {
            base.Initialize(application);

            var viewportManager = WaveServices.ViewportManager;
            viewportManager.Activate(480, 800, WaveEngine.Framework.Services.ViewportManager.StretchMode.Uniform);

            ScreenLayers screenLayers = WaveServices.ScreenLayers;
            screenLayers.AddScene<SantaClausJumpScene>();

            screenLayers.Apply();
        }
    }
}
