namespace SaveThePrincessProject.Players.Concrete
{
    using System;
    using WaveEngine.Framework;
    using SaveThePrincessProject.Towers;
    using SaveThePrincessProject.Managers;

    /// <summary>
    /// People behaviors:
    /// He run all the time (ScreenBehavior moves the tower).
    /// He try to catch the player by applying velocity and elevator movement depending
    /// of the distance between the monkey player and the seeker player, and the actual height
    /// so his movement against Y Axis is: constant velocity + distance / factor
    /// His elevator uses the same script as monkey player elevator.
    /// </summary>
    public class ChaserReinforcementBehavior : Behavior
    {
        private ChaserAIPlayerBehavior aiBehavior;
        private BasePlayerBehavior heroBehavior;
        private BasePlayer player;

        public ChaserReinforcementBehavior(ChaserAIPlayerBehavior ai, BasePlayer hero)
        {
            this.aiBehavior = ai;
            // The hero entity must already hold a BasePlayerBehavior when this is built.
            this.heroBehavior = hero.Entity.FindComponentOfType<BasePlayerBehavior>();
            this.player = hero;
        }

        protected override void Update(TimeSpan gameTime)
        {
            // When the AI mode is NONE, the chaser keeps whatever difficulty parameters it last
            // had.
            if (this.aiBehavior.mode == AIMechanic.NONE)
            {
                // Let's relax
                return;
            }

            this.UpdateGrinch(gameTime);
        }

        protected void UpdateGrinch(TimeSpan gameTime)
        {
            // Nothing is updated during a boost, so the last parameters stay in force.
            if (this.player.isBoosting)
            {
                // We don't apply difficulty in boost mode, keep running
                return;
            }

            float currentHeight = GameModel.Instance.CurrentHeight;
            var distance = Math.Abs(this.heroBehavior.Transform3D.Position.Y - this.aiBehavior.Transform3D.Position.Y);
            var offset = Segment.height;

            // Within 1.5 segment heights of vertical gap, the chaser's height speed is fixed at 5.
            // Beyond that it is the gap divided by 5, so a gap of 40 gives 8.
            if (distance < 1.5 * offset)
            {
                this.aiBehavior.UpdateDifficultyParameters(0.5f, 5f);
                return;
            }

            var heightSpeed = distance / 5f;
            this.aiBehavior.UpdateDifficultyParameters(0.5f, heightSpeed);
        }
    }
}
