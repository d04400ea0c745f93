using System;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Scenes;
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Towers.Builders;
using WaveEngine.Framework.Services;

namespace Tests.Parts
{
    /// <summary>
    /// A scene of the game with the hero and a stairs tower, and what the test adds. The hero is
    /// made first, as in the game's scene: the builder spaces ledges by the players' jump.
    /// </summary>
    public class PartsScene : BaseScene
    {
        private Action<PartsScene> build;

        private PartsScene(Action<PartsScene> build)
        {
            this.build = build;
        }

        public BasePlayer Hero { get; private set; }

        /// <summary>Builds and starts the scene.</summary>
        public static PartsScene Start(Action<PartsScene> build)
        {
            var scene = new PartsScene(build);
            WaveServices.ScreenLayers.AddScene(scene).Apply();
            return scene;
        }

        protected override void CreateScene()
        {
            this.Hero = PlayerFactory.CreateHeroPlayer(BasePlayer.PlayerType.SantaClaus);
            this.EntityManager.Add(new Tower(new StairsTowerBuilder()).entity);
            this.build(this);
            this.EntityManager.Add(this.Hero);
        }
    }
}
