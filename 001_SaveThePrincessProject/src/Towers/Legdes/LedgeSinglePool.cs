namespace SaveThePrincessProject.Towers.Legdes
{
    using SaveThePrincessProject.Towers.Ledges;
    using SaveThePrincessProject.Towers.Pools;

    /// <summary>
    /// Reuses ledges of one kind. Only the kinds built from an angle, a height and a coin are
    /// made here; any other kind gives a fixed ledge.
    /// </summary>
    public class LedgeSinglePool : SinglePool<BaseLedge>
    {
        protected override BaseLedge CreateObject(ObjectRequest req)
        {
            LedgeRequest request = req as LedgeRequest;
            float posY = request.baseHeight + request.height;
            switch (request.type)
            {
                case LedgeType.Breakable:
                    return new BreakableLedge(request.angle, posY, request.hasCoin);
                case LedgeType.Timber:
                    return new Timber(request.angle, posY, request.hasCoin);
                case LedgeType.Platform:
                    return new Platform(request.angle, posY, request.hasCoin);
                case LedgeType.Drain:
                    return new Drain(request.angle, posY, request.hasCoin);
                case LedgeType.Flag:
                    return new Flag(request.angle, posY, request.hasCoin);
                default:
                    return new FixedLedge(request.angle, posY, request.hasCoin);
            }
        }

        /// <summary>
        /// Moves a reused ledge to the requested place and gives or takes its coin.
        /// </summary>
        protected override void UpdateObject(BaseLedge po, ObjectRequest req)
        {
            LedgeRequest request = req as LedgeRequest;
            po.UpdatePosition(request.angle, request.baseHeight + request.height);
            po.UpdateCoin(request.hasCoin);
        }

        /// <summary>
        /// A released ledge is reset: its coin shows again and a broken ledge is whole.
        /// </summary>
        protected override void CleanUp(BaseLedge po)
        {
            po.Reset();
        }
    }
}
