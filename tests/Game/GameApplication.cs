using System;
using Android.Content;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Scenes;
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Towers.Builders;
using WaveEngine.Adapter;
using WaveEngine.Adapter.Media;
using WaveEngine.Framework;
using WaveEngine.Framework.Services;

namespace Tests.GameRules
{
    /// <summary>
    /// The game's part in these tests: an engine Game on the stand-in device, with the game's
    /// Content as its assets and no saved progress. Frames only update: the game's shared materials
    /// were made on the first test's device, so they are never drawn on another.
    /// </summary>
    public class GameApplication : AndroidApplication, IDisposable
    {
        public WaveEngine.Framework.Game Game { get; private set; }

        public static GameApplication Launch()
        {
            var application = new GameApplication();
            application.Launch(new Context("com.tests.game", AppContext.BaseDirectory));
            if (WaveServices.Storage.ExistsStorageFile("game.model"))
            {
                WaveServices.Storage.DeleteStorageFile("game.model");
            }

            GameModel.Instance.Restore();
            return application;
        }

        /// <summary>Starts a scene with the tower of the builder and the hero.</summary>
        public ClimbScene Start(ITowerBuilder builder)
        {
            var scene = new ClimbScene(builder);
            WaveServices.ScreenLayers.AddScene(scene).Apply();
            return scene;
        }

        public void Updates(int count)
        {
            for (int i = 0; i < count; i++)
            {
                this.Game.UpdateFrame(TimeSpan.FromSeconds(1 / 60.0));
            }
        }

        /// <summary>Releases the device's sound pool, ending the sounds the game left playing.</summary>
        public void Dispose()
        {
            ((SoundManager)this.Adapter.SoundManager).Dispose();
        }

        protected override void InitializeGame()
        {
            this.Game = new WaveEngine.Framework.Game();
            this.Game.Initialize(this);
        }

        protected override void UpdateFrame(TimeSpan elapsedTime)
        {
        }

        protected override void DrawFrame(TimeSpan elapsedTime)
        {
        }
    }

    /// <summary>A scene of the game with a tower and the hero, locked, bouncing at its start.</summary>
    public class ClimbScene : BaseScene
    {
        private ITowerBuilder builder;

        public ClimbScene(ITowerBuilder builder)
        {
            this.builder = builder;
        }

        public BasePlayer Hero { get; private set; }

        public LocalPlayerBehavior HeroBehavior { get; private set; }

        protected override void CreateScene()
        {
            this.EntityManager.Add(new Tower(this.builder).entity);
            this.Hero = PlayerFactory.CreateHeroPlayer(BasePlayer.PlayerType.SantaClaus);
            this.HeroBehavior = this.Hero.Entity.FindComponent<LocalPlayerBehavior>();
            this.EntityManager.Add(this.Hero);
        }
    }

    /// <summary>A tower of one door segment whose ledges and boosts the test places.</summary>
    public class OneSegmentBuilder : ITowerBuilder
    {
        private Action<Segment> place;

        public OneSegmentBuilder(Action<Segment> place)
        {
            this.place = place;
        }

        public void StartBuildTower(Tower tower)
        {
            var segment = new Segment(0, 0, SegmentType.Door);
            this.place(segment);
            tower.entity.AddChild(segment.entity);
            Tower.Segments.Add(segment);
        }

        public void UpdateTower(object sender, SegmentChangedEventArgs args)
        {
        }
    }
}
