namespace SaveThePrincessProject.Players.Concrete
{
    /// <summary>
    /// Chaser modes named by the mechanic they stand for.
    /// </summary>
    public static class AIMechanic
    {
        /// <summary>
        /// No mechanic runs: the chaser idles hidden and has not started chasing yet.
        /// </summary>
        public const ChaserAIPlayerBehavior.MODE NONE = ChaserAIPlayerBehavior.MODE.IDLE;
    }
}
