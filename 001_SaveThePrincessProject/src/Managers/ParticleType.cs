/*
 * Lists the four feather particle kinds, black, white, green and red, valued 0 to 3 in that order.
 */
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Materials;
using SaveThePrincessProject.Commons;
using WaveEngine.Framework.Services;

namespace SaveThePrincessProject.Managers
{
    public enum ParticleType
    {        
        FeatherBlack,
        FeatherWhite,
        FeatherGreen,
        FeatherRed
    }
}
