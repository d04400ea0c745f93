/*
 * Ledge kinds; Segment.CreateLedge builds all but the two springs and LAST, returning null for
 * those.
 */
namespace SaveThePrincessProject.Towers.Ledges
{
    public enum LedgeType
    {
        Fixed,
        Breakable,
        Colored,
        WindowIn,
        WindowOut,
        Timber,
        Platform,
        Drain,
        Flag,
        OrangeSpring,
        BlueSpring,
        LAST
    }

}
