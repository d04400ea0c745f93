/*
 * Pools Segment objects per segment type behind one lazily created shared instance. Get wraps its
 * arguments in a SegmentRequest for the inherited GetObject, and both requests and segments are
 * keyed by their type's integer value.
 */
using SaveThePrincessProject.Towers.Pools;

namespace SaveThePrincessProject.Towers.Segments
{
    public class SegmentPool : MultiPool<Segment>
    {
        private static SegmentPool instance;

        private SegmentPool(): base(4) { }

        public static SegmentPool Instance
        {
            get
            {
                // Created on first access; later calls return the same pool.
                if (instance == null) {
                    instance = new SegmentPool();
                }

                return instance;
            }
        }

        public Segment Get(int index, float posY, SegmentType type)
        {
            var req = new SegmentRequest() { index = index, posY = posY, type = type };

            return GetObject(req);
        }

        protected override SinglePool<Segment> CreateSinglePool()
        {
            return new SegmentSinglePool();
        }

        /// <summary>
        /// Expects a SegmentRequest, as Get builds; any other request leaves sReq null.
        /// </summary>
        protected override int GetKeyForRequest(ObjectRequest req)
        {
            var sReq = req as SegmentRequest;

            return (int)sReq.type;
        }

        protected override int GetKeyForObject(Segment po)
        {
            return (int)po.type;
        }
    }
}
