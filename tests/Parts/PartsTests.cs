/*
 * Runs pieces of the game one at a time on a fresh GameApplication: the snow that follows the
 * camera, phantom recording against a local server, remote and AI players, towers built from a
 * level file or a builder, the segment and ledge pools, the boost button and slow motion. Most
 * tests start a scene, advance it with Updates, and read the state back from the scene, from the
 * player behaviours or from the static Tower and pool singletons. Dispose ends the application
 * after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Views;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Multiplayer;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Players.Concrete;
using SaveThePrincessProject.Players.Decorator;
using SaveThePrincessProject.Scenes;
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Towers.Boosts;
using SaveThePrincessProject.Towers.Builders;
using SaveThePrincessProject.Towers.Ledges;
using SaveThePrincessProject.Towers.Legdes;
using SaveThePrincessProject.Towers.Segments;
using Tests.GameRules;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Components.Particles;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;
using Xunit;

namespace Tests.Parts
{
    /// <summary>The game's parts that its running scene does not start, each through its own entry.</summary>
    public class PartsTests : IDisposable
    {
        /// <summary>
        /// A new application for each test, since xUnit makes a new instance per test and Dispose
        /// ends it.
        /// </summary>
        private GameApplication application = GameApplication.Launch();

        [Fact]
        public void TheScenesSnowFollowsTheCameraFortyUnitsAbove()
        {
            // A 480 by 800 uniform viewport is activated before the scene is added.
            WaveServices.ViewportManager.Activate(480, 800, ViewportManager.StretchMode.Uniform);
            var scene = new SantaClausJumpScene();
            WaveServices.ScreenLayers.AddScene(scene).Apply();
            Camera camera = scene.gameCamera.Entity.FindComponent<Camera>();
            Entity meteo = scene.EntityManager.Find("Meteo");

            var heights = new List<float>();
            // Three rounds of 10 updates; after each, the snow must sit exactly 40 above the
            // camera.
            for (int i = 0; i < 3; i++)
            {
                this.application.Updates(10);
                heights.Add(camera.Position.Y);
                Assert.Equal(camera.Position.Y + 40, meteo.FindComponent<Transform3D>().Position.Y);
            }

            // Three distinct heights show the camera moved between rounds, so the snow followed a
            // moving camera.
            Assert.Equal(3, heights.Distinct().Count());
            Assert.True(meteo.IsVisible);
            Assert.Equal(300, meteo.FindComponent<ParticleSystem3D>().NumParticles);
            Assert.NotNull(meteo.FindComponent<ParticleSystemRenderer3D>());
        }

        [Fact]
        public void APhantomRecordedOverARunIsPostedAtTheEndAndComesBackFromTheServer()
        {
            using (var server = new PhantomServer.Server())
            {
                // Points the phantom manager at the local server for both the post and the fetch.
                PhantomManager.BaseAddress = server.Address;
                var positions = new Dictionary<float, Vector3>();
                PartsScene run = PartsScene.Start(s => s.Hero.Entity.AddComponent(new PhantomRecordDecorator("run 1")));
                var hero = run.Hero.Entity.FindComponent<LocalPlayerBehavior>();
                // Recording runs while the scene is in game; switching to End posts the record.
                run.UpdateState(ScreenStates.InGame);
                for (int i = 0; i < 60; i++)
                {
                    this.application.Updates(1);
                    // Keyed by the hero's currentTime, so each waypoint's tick can be matched to
                    // the position held on that frame.
                    positions[hero.currentTime] = hero.Transform3D.Position;
                }

                run.UpdateState(ScreenStates.End);
                PhantomData record = null;
                // Polls up to 100 times with 50 ms pauses, about five seconds, until the callback
                // fills record.
                for (int i = 0; i < 100 && record == null; i++)
                {
                    PhantomManager.Instance.GetRecord("run 1", d => record = d);
                    Thread.Sleep(50);
                }

                // Sixty frames yield 15 waypoints; a waypoint tick that was never recorded would
                // make the dictionary indexer throw KeyNotFoundException.
                Assert.Equal(15, record.waypoints.Count);
                Assert.All(record.waypoints, w => Assert.Equal(positions[w.tick], w.Position));
            }
        }

        [Fact]
        public void ARemotePlayerGetsTheHerosStatesAfterTheServersLag()
        {
            BasePlayer remote = null;
            PartsScene scene = PartsScene.Start(s =>
            {
                remote = PlayerFactory.CreateRemotePlayer(BasePlayer.PlayerType.Grinch);
                s.EntityManager.Add(remote);
            });

            var heights = new List<float>();
            // The hero's height on each frame; LastIndexOf finds the last frame the hero stood
            // where the remote is now, so the frames since then measure the remote's lag, and a
            // height never seen gives -1 and fails the range.
            for (int i = 0; i < 60; i++)
            {
                this.application.Updates(1);
                heights.Add(scene.Hero.Position.Y);
            }

            // Sent every 4 frames, each dispatched 200 to 249 ms (12 to 15 frames) later.
            Assert.InRange(heights.Count - 1 - heights.LastIndexOf(remote.Position.Y), 12, 19);
        }

        [Fact]
        public void ATowerLoadsFromALevelFileWithItsLedgeTypes()
        {
            // The level file is written under the run directory's levels path, the same relative
            // path Tower is then given.
            Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, Directories.LevelsPath));
            // Segment 0 is a door at 0 with fixed, coloured and window-in ledges and one boost;
            // segment 1 sits at 20 with window-out and breakable ledges.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, Directories.LevelsPath, "parts.xml"),
                "<Level><Segment index='0' posY='0' type='Door'>" +
                "<Ledge angle='10' height='4.5' type='Fixed' id='a' coin='true'/><Ledge angle='40' height='8' type='Colored' id='b' R='255' G='0' B='0'/>" +
                "<Ledge angle='70' height='12' type='WindowIn' id='c' goTo='1'/><Boost angle='50' height='5'/></Segment>" +
                "<Segment index='1' posY='20' type='Normal'><Ledge angle='90' height='2' type='WindowOut' id='d' target='0'/>" +
                "<Ledge angle='120' height='6' type='Breakable' id='e'/></Segment></Level>");

            // After a builder tower, a file tower resets its ledges in place.
            new Tower(new OneSegmentBuilder(s => { }));
            new Tower(Directories.LevelsPath + "parts.xml").Reset();

            Assert.Equal(new[] { (0, 0f, SegmentType.Door), (1, 20f, SegmentType.Normal) }, Tower.Segments.Select(s => (s.index, s.posY, s.type)));
            // A ledge's posY is its segment's posY plus its height: d is 20 + 2 = 22 and e is 20 +
            // 6 = 26; only a has a coin.
            Assert.Equal(
                new[] { ("a", LedgeType.Fixed, 4.5f, true), ("b", LedgeType.Colored, 8f, false), ("c", LedgeType.WindowIn, 12f, false), ("d", LedgeType.WindowOut, 22f, false), ("e", LedgeType.Breakable, 26f, false) },
                Tower.Segments.SelectMany(s => s.ledges).Select(l => (l.id, l.type, l.posY, l.coin != null)));
            // The fixed ledge stays white, while the coloured one takes R 255, G 0, B 0 as red.
            Assert.Equal(new[] { Color.White, Color.Red }, Tower.Segments[0].ledges.Take(2).Select(l => ((BasicMaterial)l.entity.FindComponent<MaterialsMap>().DefaultMaterial).DiffuseColor));
            Boost boost = Tower.Segments[0].boosts.Single();
            // The boost at height 5 becomes a SHORT boost placed at y 5.
            Assert.Equal((BoostType.SHORT, 5f), (boost.type, boost.entity.FindComponent<Transform3D>().Position.Y));
        }

        /// <summary>A chase leg of 0.75 s far below the hero climbs the chaser's vertical speed and ends there.</summary>
        [Fact]
        public void AChaseLegEndsAtItsTargetHeight()
        {
            BasePlayer grinch = null;
            PartsScene.Start(s =>
            {
                grinch = PlayerFactory.CreateAIPlayer(BasePlayer.PlayerType.Grinch);
                s.EntityManager.Add(grinch);
            });
            var chaser = grinch.Entity.FindComponent<ChaserAIPlayerBehavior>();
            chaser.UpdateDifficultyParameters(0.2f, 10f);
            // Starting at -30 and ending at -20 gives a climb of 10; the first loop waits up to
            // 100 frames for CHASE, the second up to 100 frames for it to end.
            chaser.Transform3D.Position.Y = -30;
            chaser.mode = ChaserAIPlayerBehavior.MODE.WAIT;
            for (int i = 0; i < 100 && chaser.mode != ChaserAIPlayerBehavior.MODE.CHASE; i++)
            {
                this.application.Updates(1);
            }

            for (int i = 0; i < 100 && chaser.mode == ChaserAIPlayerBehavior.MODE.CHASE; i++)
            {
                this.application.Updates(1);
            }

            // Within 0.3 of -20, so the leg stops at its target height and does not overshoot it.
            Assert.Equal(-20f, chaser.Transform3D.Position.Y, 0.3f);
        }

        /// <summary>An extra boost bought with the pad's X leaves the button steady while another is affordable.</summary>
        [Fact]
        public void TheBoostButtonStaysWhileAnotherBoostIsAffordable()
        {
            WaveServices.ViewportManager.Activate(480, 800, ViewportManager.StretchMode.Uniform);
            var scene = new SantaClausJumpScene();
            WaveServices.ScreenLayers.AddScene(scene).Apply();
            // 6000 coins before the game starts, and 100 updates pass before X is pressed and held
            // for 30 more.
            GameModel.Instance.TotalCoins = 6000;
            scene.UpdateState(ScreenStates.InGame);
            this.application.Updates(100);
            this.application.OnKeyDown(Keycode.ButtonX, new KeyEvent(0));
            this.application.Updates(30);
            this.application.OnKeyUp(Keycode.ButtonX, new KeyEvent(0));

            // 6000 - 3500 = 2500 coins spent; an opacity of 1 is the steady button.
            Assert.Equal((3500f, 1f), (GameModel.Instance.TotalCoins, scene.extraBoostButton.Entity.FindComponent<Transform2D>().Opacity));
        }

        [Fact]
        public void TheStairsBuilderStacksADoorAndThreeSpiralSegmentsAndAddsTwoNearTheTop()
        {
            PlayerFactory.CreateHeroPlayer(BasePlayer.PlayerType.SantaClaus);
            var builder = new StairsTowerBuilder();
            new Tower(builder);

            // A door at 0 and three normal segments stacked 20 apart, at 20, 40 and 60.
            Assert.Equal(new[] { (SegmentType.Door, 0f), (SegmentType.Normal, 20f), (SegmentType.Normal, 40f), (SegmentType.Normal, 60f) }, Tower.Segments.Select(s => (s.type, s.posY)));
            // The door's first ledge starts the spiral at angle 180, height 4.
            Assert.Equal((180f, 4f), (Tower.Segments[0].ledges[0].angle, Tower.Segments[0].ledges[0].posY));
            for (int i = 1; i < 4; i++)
            {
                Segment segment = Tower.Segments[i];
                // Each segment's first ledge continues at the angle of the previous segment's last
                // ledge.
                Assert.Equal(Tower.Segments[i - 1].ledges.Last().angle, segment.ledges[0].angle);
                // Only fixed ledges and coinless timber ledges appear.
                Assert.All(segment.ledges, l => Assert.True(l.type == LedgeType.Fixed || (l.type == LedgeType.Timber && l.coin == null)));
                // Ledges run from the segment's base to 17 above it, for example 20 to 37 in
                // segment 1.
                Assert.Equal(new[] { segment.posY, segment.posY + 17 }, new[] { segment.ledges.First().posY, segment.ledges.Last().posY });
                // One boost per segment, 5 above its base.
                Assert.Equal(segment.posY + 5, segment.boosts.Single().entity.FindComponent<Transform3D>().Position.Y);
            }

            // A change at segment 0 adds nothing; a change at segment 1 appends two segments,
            // indexed 4 and 5.
            builder.UpdateTower(this, new SegmentChangedEventArgs(0));
            Assert.Equal(4, Tower.Segments.Count);
            builder.UpdateTower(this, new SegmentChangedEventArgs(1));
            Assert.Equal(new[] { 4, 5 }, Tower.Segments.Skip(4).Select(s => s.index));
        }

        [Fact]
        public void PooledSegmentsAndLedgesAreReusedForTheNextRequestOfTheirKind()
        {
            Segment segment = SegmentPool.Instance.Get(3, 60, SegmentType.Normal);
            // The ledge arguments follow the order checked below: angle, height, the segment's
            // posY, a coin flag and the type.
            BaseLedge ledge = LedgePool.Instance.Get(30, 5, 60, true, LedgeType.Timber);
            segment.ledges.Add(ledge);

            // Releasing the segment also frees its ledge, which is later reused without being
            // released on its own.
            SegmentPool.Instance.ReleaseObject(segment);
            // A pooled object comes back only for a request of its own type, so a door request
            // gets a different segment.
            Assert.NotSame(segment, SegmentPool.Instance.Get(4, 80, SegmentType.Door));
            Assert.Same(segment, SegmentPool.Instance.Get(4, 80, SegmentType.Normal));
            // The reused segment takes the new index and posY, moves its transform to 80 and comes
            // back with no ledges.
            Assert.Equal((4, 80f, 80f, 0), (segment.index, segment.posY, segment.entity.FindComponent<Transform3D>().Position.Y, segment.ledges.Count));
            Assert.NotSame(ledge, LedgePool.Instance.Get(90, 2, 80, false, LedgeType.Fixed));
            Assert.Same(ledge, LedgePool.Instance.Get(90, 2, 80, false, LedgeType.Timber));
            // The reused ledge gets angle 90 and posY 80 + 2 = 82, and loses the coin it was first
            // made with.
            Assert.Equal((90f, 82f, false), (ledge.angle, ledge.posY, ledge.coin != null));
        }

        [Fact]
        public void SlowMotionRampsTheTimeScaleToItsTargetHoldsItAndRampsBack()
        {
            var slow = new SlowMotionDecorator(1500);
            PartsScene scene = PartsScene.Start(s => s.Hero.Entity.AddComponent(slow));
            var hero = scene.Hero.Entity.FindComponent<LocalPlayerBehavior>();

            slow.StartSlowMotion();
            this.application.Updates(15);
            // After 15 updates the scale is 900 within 1, partway up the ramp; after 45 it holds
            // at 1500; after 185 it has ramped back to 300.
            Assert.Equal(900, hero.timeScale, 1);
            this.application.Updates(30);
            Assert.Equal(1500, hero.timeScale);
            this.application.Updates(140);
            Assert.Equal(300, hero.timeScale);
        }

        public void Dispose()
        {
            // Ends the application this test launched.
            this.application.Dispose();
        }
    }
}
