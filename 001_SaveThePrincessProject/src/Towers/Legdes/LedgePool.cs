namespace SaveThePrincessProject.Towers.Legdes
{
    using SaveThePrincessProject.Towers.Ledges;
    using SaveThePrincessProject.Towers.Pools;

    /// <summary>
    /// Defines the <see cref="LedgePool" />
    /// </summary>
    public class LedgePool : MultiPool<BaseLedge>
    {
        /// <summary>
        /// Defines the instance
        /// </summary>
        private static LedgePool instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="LedgePool"/> class.
        /// </summary>
        private LedgePool() : base(9)
        {
        }

        /// <summary>
        /// Gets the Instance
        /// </summary>
        public static LedgePool Instance
        {
            get
            {
                if (instance == null)
                {
                    // The store is created on the first read of Instance, and later reads return
                    // this same store.
                    instance = new LedgePool();
                }

                return instance;
            }
        }

        /// <summary>
        /// The Get
        /// </summary>
        /// <param name="angle">The angle<see cref="float"/></param>
        /// <param name="height">The height<see cref="float"/></param>
        /// <param name="segmentHeight">The segmentHeight<see cref="float"/></param>
        /// <param name="hasCoin">The hasCoin<see cref="bool"/></param>
        /// <param name="typeLedge">The typeLedge<see cref="LedgeType"/></param>
        /// <returns>The <see cref="BaseLedge"/></returns>
        public BaseLedge Get(float angle, float height, float segmentHeight, bool hasCoin, LedgeType typeLedge)
        {
            LedgeRequest req = new LedgeRequest();
            req.angle = angle;
            req.height = height;
            // segmentHeight travels as baseHeight in the request.
            req.baseHeight = segmentHeight;
            req.hasCoin = hasCoin;
            req.type = typeLedge;

            return base.GetObject(req);
        }

        /// <summary>
        /// The CreateSinglePool
        /// </summary>
        /// <returns>The <see cref="SinglePool{BaseLedge}"/></returns>
        protected override SinglePool<BaseLedge> CreateSinglePool()
        {
            // Every inner pool this store creates is a LedgeSinglePool.
            return new LedgeSinglePool();
        }

        /// <summary>
        /// The GetKeyForRequest
        /// </summary>
        /// <param name="req">The req<see cref="ObjectRequest"/></param>
        /// <returns>The <see cref="int"/></returns>
        protected override int GetKeyForRequest(ObjectRequest req)
        {
            // Only a LedgeRequest is handled here. Any other request gives null, and the next line
            // then throws.
            LedgeRequest request = req as LedgeRequest;
            // The key is the ledge kind as an int. It must match GetKeyForObject, so that a
            // returned ledge goes back to the pool its requests draw from.
            return (int)request.type;
        }

        /// <summary>
        /// The GetKeyForObject
        /// </summary>
        /// <param name="po">The po<see cref="BaseLedge"/></param>
        /// <returns>The <see cref="int"/></returns>
        protected override int GetKeyForObject(BaseLedge po)
        {
            // This uses the same mapping as GetKeyForRequest, so a ledge of kind X is keyed by
            // (int)X.
            return (int)po.type;
        }
    }
}
