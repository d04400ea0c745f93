/*
 * Declares two operations, CloseToHero taking and returning a float, and CatchHero with no result.
 */
using WaveEngine.Components.Graphics3D;
using WaveEngine.Common.Graphics;

namespace SaveThePrincessProject.Players.Concrete
{
    public interface GrinchManualControlInterface
    {
        float CloseToHero(float delta);

        void CatchHero();
    }
}
