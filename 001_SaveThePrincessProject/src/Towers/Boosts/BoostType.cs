/*
 * Boost sizes, NONE to XLARGE; Segment.LoadBoosts creates only SHORT ones.
 */
namespace SaveThePrincessProject.Towers.Boosts
{
    public enum BoostType
    {
        NONE,
        SHORT,
        MEDIUM,
        LARGE,
        XLARGE
    }
}
