/*
 * Tower calls StartBuildTower when built or reset, and UpdateTower on segment changes.
 */
namespace SaveThePrincessProject.Towers.Builders
{
    public interface ITowerBuilder
    {
        void StartBuildTower(Tower tower);
        void UpdateTower(object sender, SegmentChangedEventArgs args);
    }
}
