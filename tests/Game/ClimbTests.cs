using System;
using System.Collections.Generic;
using SaveThePrincessProject.Towers.Boosts;
using Xunit;

namespace Tests.GameRules
{
    /// <summary>
    /// The hero bouncing at the tower's foot (angle 320, heights 4 to 11) takes what is placed on
    /// its path.
    /// </summary>
    public class ClimbTests : IDisposable
    {
        private GameApplication application = GameApplication.Launch();

        [Fact]
        public void CoinsTakenInAChainScoreFiveTimesTheirPlaceUpToFiveThenStartAgain()
        {
            var combos = new List<int>();
            ClimbScene scene = this.application.Start(new OneSegmentBuilder(s =>
            {
                for (int i = 0; i < 6; i++)
                {
                    s.CreateLedge(320, 3.5f + i, hasCoin: true);
                }
            }));
            scene.HeroBehavior.coinCollected += (s, o) => combos.Add(o.comboIndex);

            this.application.Updates(10);

            Assert.Equal(new[] { 0, 1, 2, 3, 4, 0 }, combos);
            Assert.Equal(5 + 10 + 15 + 20 + 25 + 5, scene.Hero.coins);
        }

        /// <summary>
        /// One boost is taken a frame; the third starts the boost of its type, which runs its
        /// ticks, one a frame, unless the rise stalls below 1 for 200 frames (LARGE), then ends
        /// with the count back to 0.
        /// </summary>
        [Theory]
        [InlineData(BoostType.SHORT, 100)]
        [InlineData(BoostType.LARGE, 389)]
        public void TheThirdBoostTakenStartsABoostThatLastsItsTicks(BoostType type, int frames)
        {
            BoostChangedEventArg last = null;
            ClimbScene scene = this.application.Start(new OneSegmentBuilder(s =>
            {
                for (int i = 0; i < 3; i++)
                {
                    s.CreateBoost(320, 5 + i, type);
                }
            }));
            scene.Hero.boostChanged += (s, e) => last = e;

            this.application.Updates(3);
            Assert.Equal(2, last.count);
            this.application.Updates(1);
            Assert.Equal((type, 3), (last.type, last.count));
            int boosting = 0;
            for (int i = 0; i < 500; i++)
            {
                this.application.Updates(1);
                boosting += scene.Hero.isBoosting ? 1 : 0;
            }

            Assert.Equal(frames, boosting);
            Assert.Equal((BoostType.NONE, 0), (last.type, last.count));
        }

        public void Dispose()
        {
            this.application.Dispose();
        }
    }
}
