/*
 * This drops its entity one Segment.height below the Y the entity had when dependencies resolved,
 * speeding up as it goes. Once it lands it snaps to that height. On the next update it hides and
 * deactivates the entity.
 */
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using Color = WaveEngine.Common.Graphics.Color;

namespace SaveThePrincessProject.Towers.Legdes
{
    public class FallBehavior : Behavior
    {
        private const float gravity = 0.9f;
        private float velocity;
        private bool broken;
        private float finalPosY;

        [RequiredComponent]
        public Transform3D transform;

        public FallBehavior()
            : base("FallBehavior")
        {
            this.velocity = 0;
            this.broken = false;
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();
            // The landing height is fixed from the Y at resolution time, so the entity must
            // already be at its resting height then.
            this.finalPosY = this.transform.Position.Y - Segment.height;
        }

        protected override void Update(System.TimeSpan gameTime)
        {
            if (this.broken)
            {
                this.Owner.IsVisible = false;
                this.Owner.IsActive = false;
                return;
            }

            this.transform.Position.Y -= this.velocity * (float)gameTime.TotalSeconds;
            // Speed grows by 0.9 per frame, not per second, while the move uses elapsed seconds.
            // At 60 fps the second frame moves 0.9 / 60 = 0.015 units.
            this.velocity += FallBehavior.gravity;
            if (this.transform.Position.Y <= this.finalPosY)
            {
                // Snapping to the landing height stops any overshoot below it.
                this.transform.Position.Y = this.finalPosY;
                this.broken = true;
            }
        }
    }
}
