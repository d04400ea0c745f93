/*
 * Names eight reinforcement segment layouts, followed by a LAST entry valued 8.
 */
namespace SaveThePrincessProject.Towers.Builders
{
    public enum ReinforcementSegmentTemplate
    {
        Matrix,
        Pyramid,
        Spiral,
        SingleSpiral,
        Stair,
        Vertical,
        DoubleVertical,
        Diamond,
        LAST
    }
}
