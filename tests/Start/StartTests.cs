/*
 * Plays the game from launch through Device. Run and RunUntil advance frames, and Press, Touch and
 * Stick feed the pad and screen. Shown, Draws, Sounds and Music report what was displayed, drawn
 * and played. Game state is read through the scene, its players and the GameModel singleton. Tests
 * that need money set TotalCoins before running, and most wait 60 frames on the title before
 * Start. Start returns the device, so Stick can be chained.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Views;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Players.Concrete;
using SaveThePrincessProject.Scenes;
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Towers.Boosts;
using SaveThePrincessProject.Towers.Halos;
using SaveThePrincessProject.Towers.Ledges;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Components.Particles;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// The game played from its start on the stand-in device: pad keys and stick at frames, then
    /// what the game shows and keeps and what the device drew, played and saved. A first run with
    /// no saved progress always builds the same tower.
    /// </summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// xUnit calls this after every test. Wiping the saved progress means each test starts with
        /// no banked coins or best height.
        /// </summary>
        public void Dispose()
        {
            Device.ForgetProgress();
        }

        [Fact]
        public void BootShowsTheTitleWithItsMusicOnEveryFrame()
        {
            Device device = Device.Launch();
            // Sixty frames on the title must issue over 600 draw calls, start one sound and one
            // music track, and keep the hero hidden.
            device.Run(60);

            Assert.Equal(ScreenStates.MenuPlay, device.Scene.state);
            Assert.Equal(new[] { "logo", "PressToPlay", "SantaIntro", "GrinchIntro" }, device.Shown);
            Assert.False(device.Scene.hero.IsVisible);
            Assert.True(device.Draws > 60 * 10);
            Assert.Equal((1, 1), (device.Sounds, device.Music));
        }

        /// <summary>This adapter reports no touch panel, so the pad starts the game.</summary>
        [Fact]
        public void PadAStartsARunWhereATouchDoesNot()
        {
            Device device = Device.Launch();
            device.Run(30);
            // The touch lands on the title screen, yet the state stays MenuPlay.
            device.Touch(240, 400);
            Assert.Equal(ScreenStates.MenuPlay, device.Scene.state);

            // A single A press starts the run at once: the countdown's first image is all that is
            // shown, and NumberOfTries becomes 1.
            device.Press(Keycode.ButtonA);

            Assert.Equal(ScreenStates.InGame, device.Scene.state);
            Assert.Equal(new[] { "Three" }, device.Shown);
            Assert.True(device.Scene.hero.IsVisible && device.Scene.scorePanel.IsVisible);
            Assert.Equal(1, GameModel.Instance.NumberOfTries);
        }

        /// <summary>Three, Two, One, Go each once with its sound; the players move from Go on.</summary>
        [Fact]
        public void CountdownStepsOnceThenUnlocksThePlayers()
        {
            Device device = Device.Launch();
            device.Press(Keycode.ButtonA);
            var steps = new List<string>();
            // Samples the first shown element each frame for 300 frames and records it only when
            // it changes, so a step held over many frames counts once. At each change the players
            // must be unlocked exactly when Go or nothing is shown.
            for (int i = 0; i < 300; i++)
            {
                string shown = device.Shown.FirstOrDefault() ?? "none";
                if (steps.LastOrDefault() != shown)
                {
                    steps.Add(shown);
                    Assert.Equal(shown == "Go" || shown == "none", !device.Scene.hero.locked && !device.Scene.villain.locked);
                }

                device.Run(1);
            }

            Assert.Equal(new[] { "Three", "Two", "One", "Go", "none" }, steps);
            // The title's one sound plus one for each of the four countdown steps.
            Assert.Equal(1 + 4, device.Sounds);
        }

        [Fact]
        public void StickClimbsLedgesThatHoldOrBreakWithCameraAndLightsFollowing()
        {
            Device device = Device.Launch();
            device.Run(60);
            device.Start().Stick(-0.1f);
            float start = device.Hero.towerDegree;

            // Runs until some breakable ledge in the tower's segments is either active or no
            // longer visible.
            device.RunUntil(() => Tower.Segments.SelectMany(s => s.ledges).Any(l => l is BreakableLedge && (l.entity.IsActive || !l.entity.IsVisible)));

            Assert.NotEqual(start, device.Hero.towerDegree);
            Assert.True(device.Hero.cameraHeight > 20 && GameModel.Instance.HighestHeight > 20);
            Camera camera = device.Scene.gameCamera.Entity.FindComponent<Camera>();
            Assert.InRange(camera.LookAt.Y, device.Hero.cameraHeight, device.Hero.cameraHeight + 20);
            // Light0 follows the hero, always 126 above his camera height.
            Assert.Equal(126 + device.Hero.cameraHeight, device.Scene.EntityManager.Find("Light0").FindComponent<Transform3D>().Position.Y);
        }

        [Fact]
        public void CoinsScoreByTheirPlaceInACombo()
        {
            Device device = Device.Launch();
            device.Run(60);
            device.Start().Stick(-0.1f);
            int points = 0, combos = 0;
            device.Hero.coinCollected += (s, o) =>
            {
                // Each coin is worth 5 times its place in the combo: 5, 10, 15 and so on. After
                // 600 frames the sum must equal the hero's coins.
                points += 5 * (o.comboIndex + 1);
                // The combo text must be visible for every coin after the first of a combo.
                combos += o.comboIndex > 0 && device.Scene.EntityManager.Find("ComboText").IsVisible ? 1 : 0;
                Assert.True(device.Scene.collectorCoins.IsVisible);
            };

            device.Run(600);

            Assert.True(combos > 0);
            Assert.Equal(points, device.Scene.hero.coins);
        }

        [Fact]
        public void ThreePickupsBoostAndPadXBuysAnExtraBoostFor2500Coins()
        {
            Device device = Device.Launch();
            // 3000 coins pay for one extra boost at 2500, leaving the 500 asserted after X.
            GameModel.Instance.TotalCoins = 3000;
            device.Run(60);
            device.Start().Stick(-0.1f);

            device.RunUntil(() => device.Scene.hero.isBoosting);
            Assert.Equal(3, device.Scene.hero.BoostCount);
            Assert.NotEqual(BoostType.NONE, device.Scene.hero.BoostType);
            device.RunUntil(() => !device.Scene.hero.isBoosting);
            // Centring the stick after the pickup boost means the height gained after X comes from
            // the bought boost alone.
            device.Stick(0);
            float height = device.Hero.cameraHeight;

            Assert.True(device.Scene.extraBoostButton.Entity.IsVisible);
            device.Press(Keycode.ButtonX);

            Assert.True(device.Scene.hero.isBoosting);
            Assert.Equal((500f, BoostType.XLARGE), (GameModel.Instance.TotalCoins, device.Scene.hero.BoostType));
            device.RunUntil(() => !device.Scene.hero.isBoosting);
            // The extra boost is XLARGE and lifts the hero more than 200. The button hides once it
            // is used.
            Assert.True(device.Hero.cameraHeight > height + 200);
            Assert.False(device.Scene.extraBoostButton.Entity.IsVisible);
        }

        /// <summary>
        /// The chaser stays away for 10 s, then climbs after the hero; above 450 a warning comes before
        /// a snowball dropped near the hero.
        /// </summary>
        [Fact]
        public void ChaserComesAfterTenSecondsAndSnowballsFallAbove450()
        {
            Device device = Device.Launch();
            // 10000 coins let X buy two boosts in this run.
            GameModel.Instance.TotalCoins = 10000;
            device.Run(60);
            device.Start();
            var chaser = device.Scene.villain.Entity.FindComponent<ChaserAIPlayerBehavior>();
            // After 500 frames the chaser is still hidden. The first bought boost carries the run
            // until it shows, in CHASE mode, with its icon.
            device.Run(500);
            Assert.False(device.Scene.villain.IsVisible);
            device.Press(Keycode.ButtonX);

            device.RunUntil(() => device.Scene.villain.IsVisible);
            Assert.Equal(ChaserAIPlayerBehavior.MODE.CHASE, chaser.mode);
            Assert.Contains("GrinchIcon", device.Shown);
            device.RunUntil(() => !device.Scene.hero.isBoosting);
            device.Press(Keycode.ButtonX);
            device.RunUntil(() => device.Shown.Contains("snowball_warning"));
            Assert.True(GameModel.Instance.CurrentHeight > 450);
            device.RunUntil(() => device.Scene.snowBall.IsVisible);
            // The snowball lands within 6.7 degrees either side of the hero's angle around the
            // tower.
            Assert.InRange(device.Scene.snowBall.angle - device.Hero.towerDegree, -6.7f, 6.7f);
        }

        /// <summary>
        /// A fall of more than 30, a snowball on the hero (dropped right on him) or the chaser's catch
        /// ends the run: players locked and the run's coins banked.
        /// </summary>
        [Theory]
        [InlineData("fall", -0.08f)]
        [InlineData("capture", 0.05f)]
        [InlineData("snowball", 0)]
        public void ARunEndsByAFallASnowballOrTheChaser(string end, float stick)
        {
            // Each row holds the stick at the value that leads to its end. In the snowball row the
            // stick stays at 0 and the ball is launched at the hero's angle, 10 above his height.
            Device device = Device.Launch();
            device.Run(60);
            device.Start().Stick(stick);
            if (end == "snowball")
            {
                device.Scene.snowBall.Launch(device.Hero.towerDegree, device.Hero.cameraHeight + 10);
            }

            device.RunUntil(() => device.Scene.state == ScreenStates.End);

            Assert.Equal(end == "capture", device.Scene.villain.Entity.FindComponent<ChaserAIPlayerBehavior>().SantaCaptured);
            // Only the fall row has climbed above 30.
            Assert.Equal(end == "fall", GameModel.Instance.HighestHeight > 30);
            Assert.True(device.Scene.hero.locked && device.Scene.villain.locked);
            // Dispose wiped the bank before this test, so the total equals the run's coins.
            Assert.Equal(device.Scene.hero.coins, GameModel.Instance.TotalCoins);
        }

        /// <summary>The dialog slides in; pad A restarts once it has stopped, and the players wait for the new Go.</summary>
        [Fact]
        public void EndDialogShowsTheRunAndPadARestartsOnceItStopped()
        {
            Device device = Device.Launch();
            device.Run(60);
            device.Start().Stick(-0.08f);
            device.RunUntil(() => device.Scene.state == ScreenStates.End);
            Assert.True(device.Scene.gameDialog.IsVisible);

            // A press while the dialog still moves leaves the state at End. After 180 more frames
            // it has stopped, and the hero is still locked.
            device.Press(Keycode.ButtonA);
            Assert.Equal(ScreenStates.End, device.Scene.state);
            device.Run(180);
            Assert.True(device.Scene.hero.locked);

            device.Press(Keycode.ButtonA);

            Assert.Equal(ScreenStates.InGame, device.Scene.state);
            // The restart clears the run's coins, rebuilds the tower to two segments and begins a
            // new countdown. The dialog then hides within 60 frames.
            Assert.Equal((0, 2), (device.Scene.hero.coins, Tower.Segments.Count));
            Assert.Equal(new[] { "Three" }, device.Shown);
            device.RunUntil(() => !device.Scene.gameDialog.IsVisible, 60);
        }

        /// <summary>The end saves height record and coins; the next launch restores them from the file.</summary>
        [Fact]
        public void ProgressIsSavedAtTheEndAndRestoredOnTheNextLaunch()
        {
            Device device = Device.Launch();
            device.Run(60);
            device.Start().Stick(-0.08f);
            device.RunUntil(() => device.Scene.state == ScreenStates.End);
            float best = GameModel.Instance.HighestHeight, coins = GameModel.Instance.TotalCoins;
            using (var reader = new BinaryReader(WaveServices.Storage.OpenStorageFile("game.model", WaveEngine.Common.IO.FileMode.Open)))
            {
                // The save file exists once the run ends, and its first integer must be 6.
                Assert.Equal(6, reader.ReadInt32());
            }

            // Zeroed in memory before relaunch, so matching values afterwards can only come from
            // the file that a launch with keepProgress reads.
            GameModel.Instance.TotalCoins = 0;
            device = Device.Launch(keepProgress: true);

            Assert.True(best > 30 && coins > 0);
            Assert.Equal((best, coins), (GameModel.Instance.HighestHeight, GameModel.Instance.TotalCoins));
        }

        /// <summary>
        /// A halo per set of Building.xml, at the height of one of its buildings, shows that building's
        /// photo when passed; passing the best height of earlier runs throws confetti.
        /// </summary>
        [Fact]
        public void HalosShowTheBuildingPhotosAndConfettiPastTheBestHeight()
        {
            Device device = Device.Launch();
            // As if earlier runs had reached 60 and banked the coins for the boost that passes it.
            GameModel.Instance.TotalCoins = 10000;
            GameModel.Instance.CurrentHeight = 60;
            device.Run(60);
            device.Start();
            // Gathers every entity that has a BuildingHaloBehavior. There must be one per set,
            // each holding data from its own set and placed at its own Height.
            var halos = device.Scene.EntityManager.EntityGraph.Select(e => e.FindComponent<BuildingHaloBehavior>()).Where(b => b != null).ToArray();
            Assert.Equal(BuildingHaloBehavior.buildings.Count, halos.Length);
            for (int set = 0; set < halos.Length; set++)
            {
                Assert.Contains(halos[set].data, BuildingHaloBehavior.buildings[set]);
                Assert.Equal(halos[set].Height, halos[set].Owner.FindComponent<Transform3D>().Position.Y, 0);
            }

            device.Press(Keycode.ButtonX);
            // Two emitting 2D particle systems are the confetti. They must appear within 60 frames
            // of the boost, while the height is still between 60 and 100.
            device.RunUntil(() => device.Scene.EntityManager.EntityGraph.Count(e => e.FindComponent<ParticleSystem2D>()?.Emit == true) == 2, 60);
            Assert.InRange(GameModel.Instance.CurrentHeight, 60, 100);
            device.RunUntil(() => GameModel.Instance.CurrentHeight > halos[0].Height);
            device.Run(2);
            // The photo is a private field, so it is read through reflection once the hero is
            // above the first halo.
            var photo = (Entity)typeof(BuildingHaloBehavior).GetField("photo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(halos[0]);
            Assert.True(photo.IsVisible && photo.FindComponent<Sprite>() != null);
        }

        [Fact]
        public void ScorePanelShowsHeightAndCoinsAndGivesWayToAMarkEvery100()
        {
            Device device = Device.Launch();
            GameModel.Instance.TotalCoins = 3000;
            device.Run(60);
            device.Start();
            device.Run(20);
            // After 20 frames the panel shows 0 metres and the 3000 banked coins.
            Assert.Equal("0M  $3000", device.Scene.scorePanel.Text);

            device.Press(Keycode.ButtonX);
            // The X boost spends 2500 and passes 100. There the mark replaces the panel.
            device.RunUntil(() => device.Scene.heightMark.IsVisible, 120);

            Assert.Equal("100M", device.Scene.heightMark.Text);
            Assert.False(device.Scene.scorePanel.IsVisible);
            device.RunUntil(() => device.Scene.scorePanel.IsVisible, 1200);
            Assert.False(device.Scene.heightMark.IsVisible);
            // When the panel returns it shows a three-digit height and 500 coins plus fewer than
            // 100 picked up.
            Assert.Matches(@"^[1-9]\d\dM  \$5\d\d$", device.Scene.scorePanel.Text);
        }

        /// <summary>What the device plays along a run: title, start, countdown, landings, end.</summary>
        [Fact]
        public void SoundsAndMusicFollowTheRun()
        {
            Device device = Device.Launch();
            device.Run(60);
            device.Start();
            // Five sounds and a second music track have been started by the time Start returns.
            // The first landing brings sounds to six, and the end of the run starts a third track.
            Assert.Equal((1 + 1 + 3, 2), (device.Sounds, device.Music));
            device.Stick(-0.08f);
            device.RunUntil(() => device.Hero.cameraHeight > 4);
            Assert.Equal(6, device.Sounds);
            device.RunUntil(() => device.Scene.state == ScreenStates.End);
            Assert.Equal(3, device.Music);
        }
    }
}
