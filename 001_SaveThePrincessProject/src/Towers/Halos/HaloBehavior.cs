/*
 * A halo bobs up and down around its starting height while the player's current height is below
 * that height. The first time the player's height reaches it, HaloReached is called once and the
 * state switches to Explosion. In that state the scale grows by a fifth every frame. Subclasses
 * set destroyed to stop this, and from then on the halo is kept hidden.
 */
using System;
using SaveThePrincessProject.Managers;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;

namespace SaveThePrincessProject.Towers.Halos
{
    public class HaloBehavior : Behavior
    {
        public enum haloStates
        {
            Afloat,
            Explosion
        }

        [RequiredComponent]
        public Transform3D transform;

        private float angle;
        private float initialHaloY;
        private float amplitude;
        private float velocity;
        /// <summary>
        /// With both reached and the state switch in place, HaloReached cannot fire twice.
        /// </summary>
        protected bool reached;
        private haloStates currentState;
        protected bool destroyed;

        public HaloBehavior(float amplitude, float velocity)
            : base("HaloBehavior")
        {
            this.angle = 0;
            this.amplitude = amplitude;
            this.velocity = velocity;
            this.reached = false;
            this.currentState = haloStates.Afloat;
            this.destroyed = false;
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();
            // The starting height is recorded once. Later bobbing moves the transform but never
            // this reference.
            this.initialHaloY = this.transform.Position.Y;
        }

        protected override void Update(TimeSpan gameTime)
        {
            if (this.destroyed)
            {
                this.Owner.IsVisible = false;
                return;
            }

            switch (this.currentState)
            {
                case haloStates.Afloat:
                    if (GameModel.Instance.CurrentHeight < this.initialHaloY)
                    {
                        // floats up and down until the player reaches its height
                        this.angle += this.velocity * (float)gameTime.TotalSeconds;
                        this.angle %= 360;
                        // Amplitude 0.5 and velocity 3 give an offset of ±0.5 around the start
                        // height, one cycle per 2π/3 ≈ 2.1 s.
                        this.transform.Position.Y = this.initialHaloY + (float)Math.Sin(this.angle) * this.amplitude;
                    }
                    else if (!this.reached)
                    {
                        this.reached = true;
                        this.HaloReached();
                        this.currentState = haloStates.Explosion;
                    }
                    break;
                case haloStates.Explosion:
                    // Growth is per frame, not per second: after 10 frames the scale is about
                    // 1.2^10 ≈ 6.2 times the original.
                    this.transform.Scale *= 1.2f;
                    break;
            }
        }

        /// <summary>
        /// This does nothing here. Subclasses override it to react and to set destroyed.
        /// </summary>
        public virtual void HaloReached()
        {
        }
    }
}
