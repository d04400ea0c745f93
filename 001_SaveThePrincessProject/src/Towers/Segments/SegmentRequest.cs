/*
 * Request data for SegmentSinglePool: index, Y position and type of the wanted segment.
 */
using SaveThePrincessProject.Towers.Pools;
using WaveEngine.Framework;

namespace SaveThePrincessProject.Towers.Segments
{
    class SegmentRequest : ObjectRequest
    {
        public int index;
        public float posY;
        public SegmentType type;
    }
}
