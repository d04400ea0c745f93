namespace SaveThePrincessProject.Scenes.Behaviors
{
    using SaveThePrincessProject.Players;
    using SaveThePrincessProject.Towers;
    using System;
    using WaveEngine.Framework;

    /// <summary>
    /// Shows its entity only while the hero's camera height is within a range of tower segments,
    /// so scenery the camera has climbed past is not drawn.
    /// </summary>
    public class OcclusionHeightBehavior : Behavior
    {
        private BasePlayerBehavior playerBehavior;
        private int fromSegment;
        private int toSegment;

        public OcclusionHeightBehavior(ref BasePlayer hero, int fromSegment, int toSegment) : base("OcclusionHeightBehavior")
        {
            this.playerBehavior = hero.Entity.FindComponentOfType<BasePlayerBehavior>();
            this.fromSegment = fromSegment;
            this.toSegment = toSegment;
        }

        protected override void Update(TimeSpan gameTime)
        {
            int segment = (int)(this.playerBehavior.cameraHeight / Segment.height);
            this.Owner.IsVisible = segment >= this.fromSegment && segment <= this.toSegment;
        }
    }
}
