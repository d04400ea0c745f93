using System.Linq;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Towers.Boosts;
using SaveThePrincessProject.Towers.Builders;
using SaveThePrincessProject.Towers.Ledges;
using Xunit;

namespace Tests.GameRules
{
    public class TowerTests
    {
        private GameApplication application = GameApplication.Launch();

        /// <summary>
        /// A new tower has the door segment and a first spiral of platforms with two short boosts;
        /// each added segment sits one segment higher with the boosts of its difficulty: two of a
        /// type chosen by height below 0.5, two of random types below 1, none at 1.
        /// </summary>
        [Theory]
        [InlineData(0f, 2, true)]
        [InlineData(250f, 2, false)]
        [InlineData(500f, 0, false)]
        public void BuilderStacksSegmentsWithTheLedgesAndBoostsOfTheDifficulty(float height, int boosts, bool shortOnly)
        {
            var builder = new ReinforcementTowerBuilder(7);
            new Tower(builder);

            Assert.Equal(new[] { LedgeType.Drain, LedgeType.Platform, LedgeType.Platform, LedgeType.Platform, LedgeType.Platform, LedgeType.Platform }, Tower.Segments[0].ledges.Select(l => l.type));
            Segment first = Tower.Segments[1];
            Assert.Equal(new float[] { 22, 24, 26, 28, 30, 32, 34, 36 }, first.ledges.Select(l => l.posY));
            Assert.All(first.ledges, l => Assert.Equal(LedgeType.Platform, l.type));
            Assert.Equal(4, first.ledges.Count(l => l.coin != null));
            Assert.Equal(new[] { BoostType.SHORT, BoostType.SHORT }, first.boosts.Select(b => b.type));

            GameModel.Instance.CurrentHeight = height;
            builder.UpdateTower(this, new SegmentChangedEventArgs(1));

            Segment added = Tower.Segments[2];
            Assert.Equal((2, 40f), (added.index, added.posY));
            Assert.NotEmpty(added.ledges);
            Assert.All(added.ledges, l => Assert.InRange(l.posY, 40, 60));
            Assert.Equal(boosts, added.boosts.Count);
            Assert.True(!shortOnly || added.boosts.TrueForAll(b => b.type == BoostType.SHORT));
        }

        /// <summary>With the hero on segment 10, segments 0 to 6 go and the three below it stay.</summary>
        [Fact]
        public void OldSegmentsGoButTheThreeBelowTheHero()
        {
            ClimbScene scene = this.application.Start(new OneSegmentBuilder(s => { }));
            var builder = new ReinforcementTowerBuilder(7);
            var tower = new Tower(builder) { heroBehavior = scene.HeroBehavior };
            for (int i = 1; i < 10; i++)
            {
                builder.UpdateTower(this, new SegmentChangedEventArgs(i));
            }

            scene.HeroBehavior.Transform3D.Position.Y = 10 * Segment.height + 1;
            tower.UpdateTower(this, new SegmentChangedEventArgs(10));

            Assert.Equal(7, Tower.Segments[0].index);
        }
    }
}
