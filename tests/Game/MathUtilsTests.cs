/*
 * Checks that the angle helpers take the shorter way round: 350 to 10 is 20 degrees apart and
 * signed +20, and an exact half turn from 0 to 180 signs as -180.
 */
using SaveThePrincessProject.Commons;
using Xunit;

namespace Tests.GameRules
{
    public class MathUtilsTests
    {
        [Theory]
        [InlineData(350, 10, 20, 20)]
        [InlineData(10, 350, 20, -20)]
        [InlineData(-10, 10, 20, 20)]
        [InlineData(0, 180, 180, -180)]
        public void AnglesAreMeasuredTheShortWayRound(float from, float to, float distance, float signed)
        {
            Assert.Equal(distance, MathUtils.DistanceBetweenDegree(from, to));
            Assert.Equal(signed, MathUtils.SignedAngleTo(from, to));
        }
    }
}
