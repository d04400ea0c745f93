namespace SaveThePrincessProject.Towers.Legdes
{
    using SaveThePrincessProject.Towers.Ledges;
    using SaveThePrincessProject.Towers.Pools;

    /// <summary>
    /// Parameters for getting a ledge from the pool; its world height is baseHeight + height.
    /// </summary>
    public class LedgeRequest : ObjectRequest
    {
        public float angle;
        public float height;
        public float baseHeight;
        public bool hasCoin;
        public LedgeType type;
    }
}
