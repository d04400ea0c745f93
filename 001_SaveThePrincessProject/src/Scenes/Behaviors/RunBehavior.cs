/*
 * Runs an entity around the tower on a circle of radius Segment.radio plus 9. Each update advances
 * the entity's angle and turns it to face along the path. When playsound is set, a sound plays
 * once each time the angle enters the range above 200 and below 360.
 */
namespace SaveThePrincessProject.Scenes.Behaviors
{
    using SaveThePrincessProject.Managers;
    using SaveThePrincessProject.Towers;
    using System;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;

    public class RunBehavior : Behavior
    {
        private const float DefaultVelocity = 1.6f;
        private const float OptimalFPS = 60f;

        [RequiredComponent]
        public Transform3D transform;

        private float angle;
        private float velocity;
        private float distance;
        private bool playsound;
        private bool playing;

        public RunBehavior(float initialAngle, bool playsound) : base("RunBehavior")
        {
            this.angle = initialAngle;            
            this.velocity = DefaultVelocity;
            this.distance = Segment.radio + 9f;
            this.playsound = playsound;
            this.playing = false;
        }

        protected override void Update(TimeSpan gameTime)
        {
            // velocity is in degrees per frame at 60 fps. At 30 fps (gameTime of 1/30 s), fps is
            // 30 and the step doubles to 3.2 degrees, so the rate stays at 96 degrees per second.
            // A zero elapsed time keeps the default of 60 to avoid dividing by zero.
            float fps = OptimalFPS;
            if (gameTime.TotalSeconds > 0)
            {
                fps = 1f / (float)gameTime.TotalSeconds;
            }

            float theta = MathHelper.ToRadians(this.angle);
            this.transform.Position.X = (float)Math.Sin(theta) * this.distance;
            this.transform.Position.Z = (float)Math.Cos(theta) * this.distance;
            // A quarter turn is added so the entity faces along the tangent of its circle.
            this.transform.Rotation.Y = theta + MathHelper.PiOver2;
            this.angle += this.velocity * (OptimalFPS / fps);
            // Wrapping back below 360 takes the angle out of the sound window. That clears
            // playing, so the sound can play again on the next lap.
            this.angle %= 360;

            if (this.playsound && this.angle > 200 && this.angle < 360)
            {
                // The playing latch stops the sound from restarting on every frame spent inside
                // the window.
                if (!this.playing)
                {
                    SoundsManager.Instance.PlaySound(SOUNDS.Blablabla);
                }
                this.playing = true;
            }
            else
            {
                this.playing = false;
            }
        }
    }
}
