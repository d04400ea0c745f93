/*
 * Turns device input and boosts into motion for the player the user controls. GetDeltaMovement
 * turns gamepad, arrow keys or accelerometer into a signed sideways step. GetPlayerHeight yields
 * either the normal jump arc or, while a boost lasts, a rise that shrinks each call. DoBoost loads
 * the boost's length and strength, plays feedback and raises boostActivated; Update publishes
 * cameraHeight to GameModel after the base update.
 */
using System;
using WaveEngine.Framework;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Towers.Boosts;
using SaveThePrincessProject.Managers;

namespace SaveThePrincessProject.Players
{
	/// <summary>
	/// Component that manages a player controlled of the device
	/// </summary>
	public class LocalPlayerBehavior : BasePlayerBehavior
	{
        public delegate void BoostActivated(BoostType boostLevel);
        public event BoostActivated boostActivated;

        private WaveEngine.Framework.Services.Input inputService;
        private WaveEngine.Common.Input.KeyboardState beforeKeyboardState;

        // Boosts
        private float boostFactor = 50f;
        /// <summary>
        /// boostFactor divides the remaining ticks in the per-call rise. boostAcc (1.0) is the rise
        /// below which a call counts as stalled.
        /// </summary>
        protected const float boostAcc = 1000f / 1000f;
        /// <summary>
        /// remainingTickForBoost counts the GetPlayerHeight calls left in the boost; tickWithVel0
        /// counts consecutive stalled calls.
        /// </summary>
        private float remainingTickForBoost;
        private float tickWithVel0;

        //Joystick
        protected const float accFactorM = 55f;
        /// <summary>
        /// Tilt and stick map to a step of accFactorM·|x|^accExp, capped at deltaMax.
        /// </summary>
        protected const float accExp = 1.58f;
        protected const float deltaMax_ouya = 2f;
        protected float deltaMax = 2.0f;

        /// <summary>
        /// Initialize a new Instance of the LocalPlayerBehavior
        /// </summary>
        /// <param name="initialGroundHeight">Initial height</param>
        /// <param name="initialTowerDegree">Initial angle</param>
        public LocalPlayerBehavior(BasePlayer player, float initialGroundHeight, float initialTowerDegree)
            : base(player, initialGroundHeight, initialTowerDegree)
        {
        }

        /// <summary>
        /// Gets height
        /// </summary>
        public override float GetPlayerHeight(TimeSpan gameTime)
        {
            float current = 0f;

            // A boost ends on the first call after the counter reaches exactly 0, which also
            // clears the boost type and count. It can hit 0 exactly because it starts at a whole
            // number and drops by 1 per call.
            if (this.player.isBoosting == true && this.remainingTickForBoost == 0.0f)
            {
                this.player.isBoosting = false;
                this.player.BoostType = BoostType.NONE;
                this.player.BoostCount = 0;
            }
            else
            {
                this.player.isBoosting = (this.remainingTickForBoost > 0) ? true : false;
            }

            
            if (this.player.isBoosting)
            {
                float originalHeight = this.height0;

                // Each boosted call adds 0.5·(remaining/boostFactor)² to the current Y. A SHORT
                // boost starts at 0.5·(100/50)² = 2 units and is down to 0.125 at 25 ticks left.
                current = (float)(this.Transform3D.Position.Y + .5f * (Math.Pow((this.remainingTickForBoost / this.boostFactor), 2))

                    );

                // HERE WE CALCULATE NEW HEIGHT AND PARAMETERS TO BE UPDATED
                this.height0 = current;
                // The arc's base height and the camera follow the boost, and time is held at
                // 2·velocity0/gravity while boosting.
                this.cameraHeight = this.height0;
                this.time = (2f * velocity0 / gravity);

                this.remainingTickForBoost--;

                // BOOST IS RELEASED WHEN VELOCITY IS 0 and remainingtickforboost is still > 0
                if (Math.Abs(originalHeight - current) < boostAcc)
                {
                    this.tickWithVel0++;
                }
                else
                {
                    this.tickWithVel0 = 0;
                }

                // More than 200 consecutive calls rising under 1 unit end the boost early. LARGE
                // (400 ticks, factor 150) rises under 1 unit from 212 ticks left, so it is cut 200
                // calls later with 12 ticks unused. SHORT runs out before reaching 200 stalled
                // calls.
                if (this.tickWithVel0 > 200)
                {
                    this.tickWithVel0 = 0;
                    this.remainingTickForBoost = 0;
                }
            }
            else
            {
                // Normal jump arc: height0 + velocity0·t − 4.9·t². For example, velocity0 of 10 at
                // t = 1 gives height0 + 5.1.
                current = this.height0 + (float)((velocity0 * this.time) - (4.9f * Math.Pow(this.time, 2)));
            }
            return current;        
        }


        /// <summary>
        /// Types without a case keep the previous ticks and factor, but the animation, sound and
        /// event below still fire.
        /// </summary>
        public override void DoBoost(BoostType type)
        {
            switch(type)
            {
                // Ticks and factor per type: SHORT 100/50, MEDIUM 200/80, LARGE 400/150, XLARGE
                // 300/115. The first rise is 0.5·(ticks/factor)², for example 3.56 for LARGE.
                case BoostType.SHORT:
                    this.remainingTickForBoost = 100;
                    this.boostFactor = 50f;
                    break;

                case BoostType.MEDIUM:
                    this.remainingTickForBoost = 200;
                    this.boostFactor = 80f;
                    break;

                case BoostType.LARGE:
                    this.remainingTickForBoost = 400;
                    this.boostFactor = 150f;
                    break;

                case BoostType.XLARGE:
                    this.remainingTickForBoost = 300;
                    this.boostFactor = 115f;
                    break;

                default:
                    break;
            }

            this.player.animation.PlayAnimation("Up", false);
            SoundsManager.Instance.PlaySound(SOUNDS.Yahoo);

            // Listeners are optional; with none attached the boost still runs.
            if (this.boostActivated != null)
            {
                this.boostActivated(type);
            }
        }

        protected override void Update(TimeSpan gameTime)
        {
            base.Update(gameTime);

            GameModel.Instance.CurrentHeight = this.cameraHeight;
        }

        public override float GetDeltaMovement(TimeSpan gameTime)
        {
            float delta = 0.0f;

            this.inputService = WaveEngine.Framework.Services.WaveServices.Input;

            if (!this.player.locked)
            {
                // Sources are read in order and each overwrites delta: a pressed arrow key overrides
                // the gamepad, and accelerometer overrides both. A locked player gets 0.
                if (this.inputService.GamePadState.IsConnected)
                {
                    delta = this.HandleJoystick(gameTime);
                }

                if (this.inputService.KeyboardState.IsConnected && this.HandleKeyboard(gameTime) != 0)
                {
                    delta = this.HandleKeyboard(gameTime);
                }

                if (this.inputService.AccelerometerState.IsConnected)
                {
                    delta = this.HandleAccelerometer(gameTime);
                }
            }

            return delta;
        }
        // ===================================================================================================
        // KEYBOARD
        // ===================================================================================================

        protected float HandleKeyboard(TimeSpan gameTime)
        {
            float delta = 0f;

            this.inputService = WaveEngine.Framework.Services.WaveServices.Input;
            // Right wins if both arrows are pressed. The step scales with fps/OptimalFPS, for
            // example 0.5 when fps is half of OptimalFPS.
            if (this.inputService.KeyboardState.Right == WaveEngine.Common.Input.ButtonState.Pressed)
            {
                delta = 1f * (this.fps / OptimalFPS);
            }
            else
            {
                if (this.inputService.KeyboardState.Left == WaveEngine.Common.Input.ButtonState.Pressed)
                {
                    delta = -(1f * (this.fps / OptimalFPS));
                }
            }

            return delta;
        }

        protected float HandleAccelerometer(TimeSpan gameTime)
        {
            float delta = 0;

            // ===================================================================================================
            // ACCELEROMETER
            // ===================================================================================================
            this.inputService = WaveEngine.Framework.Services.WaveServices.Input;
            if (this.inputService.AccelerometerState.IsConnected)
            {
                float accX = this.inputService.AccelerometerState.SmoothAcceleration.X;

                // Using a exponential function
                var accabs = Math.Abs(accX);

                var sign = Math.Sign(accX);
                // Computes 55·|x|^1.58, clamps it to [0, deltaMax], then restores the sign. For
                // example, x = 0.1 gives about 1.45, and from about x = 0.12 the step saturates at
                // 2.
                delta = sign * MathHelper.Clamp(accFactorM * (float)Math.Pow(accabs, accExp), 0, this.deltaMax);
            }

            return delta;
        }

        protected float HandleJoystick(TimeSpan gameTime)
        {
            float delta = 0;

            this.inputService = WaveEngine.Framework.Services.WaveServices.Input;
            if (this.inputService.GamePadState.IsConnected)
            {
                float x = this.inputService.GamePadState.ThumbSticks.Left.X;

                // Using a exponential function
                var absX = Math.Abs(x);

                var sign = Math.Sign(x);
                // Same curve as the accelerometer, driven by the left stick's X.
                delta = sign * MathHelper.Clamp(accFactorM * (float)Math.Pow(absX, accExp), 0, this.deltaMax);
            }

            return delta;
        }
    }
}
