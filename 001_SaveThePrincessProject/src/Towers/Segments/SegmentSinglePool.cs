/*
 * Pools Segment objects through the SinglePool base. New segments are built from a SegmentRequest
 * with no XML, so they start empty; reused ones only get a new index and Y position, keeping their
 * original type and model. CleanUp hands ledges back to LedgePool and disposes boosts, then
 * empties both lists.
 */
using WaveEngine.Framework;
using WaveEngine.Framework.Services;
using SaveThePrincessProject.Towers.Pools;
using WaveEngine.Framework.Graphics;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Towers.Legdes;

namespace SaveThePrincessProject.Towers.Segments
{
    class SegmentSinglePool : SinglePool<Segment>
    {
        protected override Segment CreateObject(ObjectRequest req)
        {
            // req must be a SegmentRequest; any other type makes the cast null and the next line
            // throw.
            var request = req as SegmentRequest;

            return new Segment(request.index, request.posY, request.type);
        }

        protected override void UpdateObject(Segment po, ObjectRequest req)
        {
            po.index = (req as SegmentRequest).index;
            po.posY = (req as SegmentRequest).posY;
            po.entity.FindComponent<Transform3D>().Position = new Vector3(0, po.posY, 0);
        }

        protected override void CleanUp(Segment po)
        {
            foreach (var ledge in po.ledges)
            {
                LedgePool.Instance.ReleaseObject(ledge);
            }
            po.ledges.Clear();

            foreach (var boost in po.boosts)
            {
                boost.Dispose();
            }
            po.boosts.Clear();
        }
    }
}
