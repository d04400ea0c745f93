/*
 * Lowers the decorated player's time scale in a timed ramp when S is held or StartSlowMotion is
 * called. A state machine runs IDLE → TIME_DOWN → SLOWMO → TIME_UP → IDLE, with currentTime
 * counted from the start across all phases. Each frame the resulting currentTimeScale is written
 * into baseBehavior.timeScale. Ramp rates are computed once in ResolveDependencies from the time
 * scale the player had at that moment.
 */
using System;
using WaveEngine.Framework;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Input;

namespace SaveThePrincessProject.Players.Decorator
{
    class SlowMotionDecorator : PlayerDecorator
    {
        private enum STATE { IDLE, TIME_DOWN, TIME_UP, SLOWMO };

        private WaveEngine.Framework.Services.Input inputService;

        // Parameters
        private float slowmotionTime = 5; // Total time when the game is slowed down
        private float timeDownTime = .5f;  // Time to slow down
        private float timeUpTime = .5f; // Time to return to normal time

        // Other fields
        private SlowMotionDecorator.STATE state;
        private float originalTimeScale;
        private float currentTimeScale;
        private float targetTimeScale;
        private float currentTime;

        private float slowDownDelta;
        private float slowUpDelta;

        /// <summary>
        /// The constructor's slowmoTime default of 3 replaces the field's initial 5.
        /// targetTimeScale is the scale held during SLOWMO.
        /// </summary>
        public SlowMotionDecorator(float targetTimeScale, float slowmoTime = 3, float timeDown = .5f, float timeUp = .5f)
        {
            this.slowmotionTime = slowmoTime;
            this.timeUpTime = timeUp;
            this.timeDownTime = timeDown;
            this.targetTimeScale = targetTimeScale;
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();

            this.inputService = WaveServices.Input;

            // Store the original time scale in two variables
            this.originalTimeScale = this.baseBehavior.timeScale;
            this.currentTimeScale = this.originalTimeScale;

            // Rates are in scale units per second. For example, original 1, target 0.25 and
            // timeDown 0.5 give −1.5, reaching 0.25 after 0.5 s.
            this.slowDownDelta = (this.targetTimeScale - this.originalTimeScale) / this.timeDownTime;
            this.slowUpDelta = (this.originalTimeScale - this.targetTimeScale) / this.timeUpTime;
        }

        protected override void Update(TimeSpan gameTime)
        {
            this.UpdateInput();
            switch (this.state)
            {
                case SlowMotionDecorator.STATE.SLOWMO:
                    this.UpdateSlowedDown(gameTime);
                    break;

                case SlowMotionDecorator.STATE.TIME_DOWN:
                    this.UpdateTimeDown(gameTime);
                    break;

                case SlowMotionDecorator.STATE.TIME_UP:
                    this.UpdateTimeUp(gameTime);
                    break;

                case SlowMotionDecorator.STATE.IDLE:
                    break;
            }

            this.baseBehavior.timeScale = this.currentTimeScale;
        }

        private void UpdateInput()
        {
            // Holding S calls StartSlowMotion every frame, but it acts only from IDLE, so a held
            // key restarts the effect right after it ends.
            if (this.inputService.KeyboardState.S == ButtonState.Pressed)
            {
                this.StartSlowMotion();
            }
        }

        private void UpdateTimeUp(TimeSpan gameTime)
        {
            this.currentTime += (float)gameTime.TotalSeconds;
            this.currentTimeScale += this.slowUpDelta * (float)gameTime.TotalSeconds;

            // TIME_UP ends when the whole run passes slowmotionTime, then snaps to the original
            // scale to remove any overshoot from frame-sized steps.
            if (this.currentTime > this.slowmotionTime)
            {
                this.currentTimeScale = this.originalTimeScale;
                this.state = SlowMotionDecorator.STATE.IDLE;
            }
        }

        private void UpdateTimeDown(TimeSpan gameTime)
        {
            this.currentTime += (float)gameTime.TotalSeconds;
            this.currentTimeScale += this.slowDownDelta * (float)gameTime.TotalSeconds;

            // The snap keeps the scale from passing the target when the last frame step is long.
            if (this.currentTime > this.timeDownTime)
            {
                this.currentTimeScale = this.targetTimeScale;
                this.state = SlowMotionDecorator.STATE.SLOWMO;
            }
        }

        private void UpdateSlowedDown(TimeSpan gameTime)
        {
            this.currentTime += (float)gameTime.TotalSeconds;

            // SLOWMO holds until timeUpTime remains. With defaults 3, 0.5 and 0.5, the scale falls
            // from 0 to 0.5 s, holds until 2.5 s, and rises until 3 s.
            if (this.currentTime > this.slowmotionTime - this.timeUpTime)
            {
                this.state = SlowMotionDecorator.STATE.TIME_UP;
            }
        }

        public void StartSlowMotion()
        {
            // Restarts the timeline from 0 at the original scale; calls in any other state are
            // ignored.
            if (this.state == SlowMotionDecorator.STATE.IDLE)
            {
                this.currentTime = 0;
                this.currentTimeScale = this.originalTimeScale;
                this.state = SlowMotionDecorator.STATE.TIME_DOWN;
            }
        }
    }
}
