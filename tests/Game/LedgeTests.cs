/*
 * Checks how each ledge type answers a landing through CollisionCondition, using a red Santa and a
 * green Grinch, and how a broken breakable ledge is reset. Each test gets a fresh GameApplication,
 * and xUnit calls Dispose after the test to release it.
 */
using System;
using System.Collections.Generic;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Towers.Ledges;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using Xunit;

namespace Tests.GameRules
{
    public class LedgeTests : IDisposable
    {
        private GameApplication application = GameApplication.Launch();
        private BasePlayer santa = new BasePlayer("santa", Color.Red, Vector3.Zero, BasePlayer.PlayerType.SantaClaus);
        private BasePlayer grinch = new BasePlayer("grinch", Color.Green, Vector3.Zero, BasePlayer.PlayerType.Grinch);

        [Fact]
        public void EachLedgeTypeTakesOrRefusesALanding()
        {
            var segment = new Segment(0, 0, SegmentType.Door);
            foreach (LedgeType type in new[] { LedgeType.Fixed, LedgeType.Timber, LedgeType.Platform, LedgeType.Flag })
            {
                Assert.True(Lands(segment.CreateLedge(0, 10, ledgeType: type), this.santa));
            }

            Assert.True(Lands(segment.CreateLedge(0, 10, null, false, LedgeType.WindowIn, new Dictionary<string, object> { { "goto", 1 } }), this.santa));

            // A breakable ledge holds the Grinch; Santa breaks it on landing, then it takes no one.
            BaseLedge breakable = segment.CreateLedge(0, 10, ledgeType: LedgeType.Breakable);
            Assert.True(Lands(breakable, this.grinch) && Lands(breakable, this.grinch));
            Assert.True(Lands(breakable, this.santa));
            Assert.False(Lands(breakable, this.grinch));
            // Breaking leaves the ledge's entity active; only later landings are refused.
            Assert.True(breakable.entity.IsActive);

            BaseLedge colored = segment.CreateLedge(0, 10, null, false, LedgeType.Colored, new Dictionary<string, object> { { "color", Color.Red } });
            Assert.True(Lands(colored, this.santa));
            // The red ledge accepts red Santa and refuses green Grinch.
            Assert.False(Lands(colored, this.grinch));

            // Springs are asked for by the builder but make no ledge.
            Assert.Null(segment.CreateLedge(0, 10, ledgeType: LedgeType.OrangeSpring));
        }

        /// <summary>A breakable ledge that broke and fell is put back whole by Reset, and falls again.</summary>
        [Fact]
        public void ABrokenLedgeIsPutBackWholeAndFallsAgain()
        {
            BaseLedge breakable = null;
            this.application.Start(new OneSegmentBuilder(s => breakable = s.CreateLedge(140, 10, ledgeType: LedgeType.Breakable)));
            Lands(breakable, this.santa);
            // 70 updates after Santa lands, the broken ledge has fallen out of view.
            this.application.Updates(70);
            Assert.False(breakable.entity.IsVisible);

            breakable.Reset();
            // Reset returns the ledge to the height of 10 it was created with and shows it again.
            Assert.Equal((10f, true), (breakable.Position.Y, breakable.entity.IsVisible));
            Lands(breakable, this.santa);
            this.application.Updates(2);
            // Two updates after a new landing it is already below 10, so Reset also lets it fall
            // again.
            Assert.True(breakable.entity.IsVisible && breakable.Position.Y < 10);
        }

        private static bool Lands(BaseLedge ledge, BasePlayer player)
        {
            // The player is passed by ref from the parameter, so a reassignment inside cannot
            // replace the test's own field.
            return ledge.CollisionCondition(ref player);
        }

        public void Dispose()
        {
            this.application.Dispose();
        }
    }
}
