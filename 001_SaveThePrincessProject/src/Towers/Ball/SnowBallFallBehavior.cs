/*
 * Places the snowball on a circle around the tower at a given angle and height. It then drops the
 * ball with growing speed until it has fallen fall_range units. After that, the next update hides
 * the entity.
 */
using System;
using WaveEngine.Common.Math;
using WaveEngine.Framework;

namespace SaveThePrincessProject.Towers.Ball
{
    public class SnowBallFallBehavior : Behavior
    {
        /// <summary>
        /// Added to velocity once per update, not once per second.
        /// </summary>
        private const float gravity = 0.90f;
        private const int fall_range = 30;

        private float velocity = 0;
        private bool fall = false;

        private float finalPosY;
        private float angle;


        [RequiredComponent]
        public WaveEngine.Framework.Graphics.Transform3D transform;

        public SnowBallFallBehavior()
            : base("SnowBallFallBehavior")
        {
            this.velocity = 0;
            this.fall = false;
        }

        public void Launch(float angle, float height)
        {
            this.angle = angle;
            float cameraDistance = 10;
            float aRad = MathHelper.ToRadians(angle);
            // The radius is Segment.radio plus 10, so the ball sits just outside the tower; angle
            // 0 maps to +Z and 90 to +X.
            this.transform.Position = new Vector3((float)Math.Sin(aRad) * (Segment.radio + cameraDistance), height, (float)Math.Cos(aRad) * (Segment.radio + cameraDistance));
            this.fall = true;
            // The fall stops 30 units below the launch height.
            this.finalPosY = this.transform.Position.Y - SnowBallFallBehavior.fall_range;
            this.velocity = 0;
            this.Owner.IsVisible = true;
        }

        protected override void Update(TimeSpan gameTime)
        {
            if (!this.fall)
            {
                this.Owner.IsVisible = false;
                return;
            }

            this.transform.Position.Y -= this.velocity * (float)gameTime.TotalSeconds;
            this.transform.Rotation.X += (float)gameTime.TotalSeconds;
            this.velocity += SnowBallFallBehavior.gravity;

            // Snaps to finalPosY so the ball never ends below it; the next update then hides the
            // ball.
            if (this.transform.Position.Y <= this.finalPosY)
            {
                this.transform.Position.Y = finalPosY;
                this.fall = false;
            }
        }
    }
}
