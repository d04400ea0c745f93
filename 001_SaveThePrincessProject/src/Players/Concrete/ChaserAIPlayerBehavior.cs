/*
 * Drives an enemy that climbs the tower after the local hero, using a small mode machine. IDLE
 * waits hidden, CHASE moves toward a waypoint over its travel time, and WAIT pauses; CHASE and
 * WAIT alternate until the chaser reaches the hero or the scene ends. Update reads C and L key
 * presses, advances currentTravelTime and dispatches on mode. UpdateMode resets that timer and, on
 * entering CHASE, picks a waypoint from the hero's position. Movement interpolates height linearly
 * between two waypoints, turns the tower angle at a constant rate, then converts the angle to X/Z
 * on the tower's circle. Reset must run after ResolveDependencies, since it reads the hero.
 */
using System;
using WaveEngine.Framework;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Towers;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Scenes;
using WaveEngine.Framework.Services;
using SaveThePrincessProject.Managers;

namespace SaveThePrincessProject.Players.Concrete
{
    public class ChaserAIPlayerBehavior : BasePlayerBehavior, GrinchManualControlInterface
    {
        /// <summary>
        /// IDLE keeps the chaser hidden until the chase starts. GAMEOVER has no branch in Update,
        /// so once it is set the chaser stops moving.
        /// </summary>
        public enum MODE { IDLE, RUNAROUND, WAIT, CHASE, GAMEOVER };
        public ChaserAIPlayerBehavior.MODE mode;

        /// <summary>
        /// A target point on the tower: angle in degrees, height as world Y, and travelTime in
        /// seconds to reach it. willCatch makes the chase retarget the hero every frame.
        /// </summary>
        private struct Waypoint
        {
            public float angle;
            public float height;
            public float travelTime;
            public bool willCatch;
        }

        /// <summary>
        /// targetWaypoint is where the current move ends and initialWaypoint is where it began;
        /// UpdatePosition interpolates between them using currentTravelTime.
        /// </summary>
        private Waypoint targetWaypoint;
        private Waypoint initialWaypoint;
        private BaseScene scene;
        private BasePlayerBehavior hero;

        private BaseAIPlayerBehavior.AILEVEL Difficulty;

        /// <summary>
        /// runAroundSpeed is degrees per second in RUNAROUND. chaseDistance is both how far below
        /// the hero the chaser starts and the hero height needed before it appears. deadAngle is
        /// the band in degrees inside which DeltaToHero reports no side.
        /// </summary>
        private float runAroundSpeed = 90f;
        private float timeToStartChasing = 1f;
        private float currentTravelTime = 0f;
        private float verticalSpeed;
        private float totalWaitTime = 0.2f;
        private float chaseDistance = 20f;
        private float deadAngle = 5f;
        public bool SantaCaptured = false;

        public ChaserAIPlayerBehavior(BasePlayer player, float initialGroundHeight, float initialTowerDegree, BaseAIPlayerBehavior.AILEVEL difficulty = BaseAIPlayerBehavior.AILEVEL.EASY)
            : base(player, initialGroundHeight, initialTowerDegree)
        {
            this.Difficulty = difficulty;
            this.UpdateMode(ChaserAIPlayerBehavior.MODE.IDLE);
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();

            // Every method that reads scene or hero depends on these two lookups having run.
            this.scene = this.Owner.Scene as BaseScene;
            this.hero = this.EntityManager.Find<BasePlayer>(PlayerFactory.heroName).Entity.FindComponentOfType<LocalPlayerBehavior>();
        }

        public override void Reset()
        {
            base.Reset();
            player.IsVisible = false;
            this.SantaCaptured = false;
            // Places the chaser 20 units below the hero while hidden; IDLE reveals it later.
            this.Transform3D.Position.Y = hero.Transform3D.Position.Y - chaseDistance;
            this.targetWaypoint.willCatch = false;

            // Each level sets the delay before the chase, the pause between moves and the vertical
            // step: EASY 10 s, 0.5 s, 10; MEDIUM 7 s, 0.2 s, 12; HARD 4 s, 0.05 s, 20. Any other
            // level keeps the previous values.
            switch (Difficulty)
            {
                case BaseAIPlayerBehavior.AILEVEL.EASY:
                    this.timeToStartChasing = 10f;
                    this.UpdateDifficultyParameters(.5f, 10f);
                    break;
                case BaseAIPlayerBehavior.AILEVEL.MEDIUM:
                    this.timeToStartChasing = 7f;
                    this.UpdateDifficultyParameters(.2f, 12f);
                    break;
                case BaseAIPlayerBehavior.AILEVEL.HARD:
                    this.timeToStartChasing = 4f;
                    this.UpdateDifficultyParameters(.05f, 20f);
                    break;
            }

            this.UpdateMode(ChaserAIPlayerBehavior.MODE.IDLE);
        }

        public void UpdateDifficultyParameters(float totalWaitTime, float verticalSpeed)
        {
            this.totalWaitTime = totalWaitTime;
            this.verticalSpeed = verticalSpeed;
        }

        /// <summary>
        /// The chaser moves itself along its waypoints, so its height is where it already is.
        /// </summary>
        public override float GetPlayerHeight(TimeSpan gameTime)
        {
            return this.Transform3D.Position.Y;
        }

        /// <summary>
        /// The chaser turns around the tower along its waypoints, never by input.
        /// </summary>
        public override float GetDeltaMovement(TimeSpan gameTime)
        {
            return 0;
        }

        protected override void Update(TimeSpan gameTime)
        {
            // Keys are read before the mode runs, so a C or L press changes the waypoint used by
            // this same frame's chase step.
            this.UpdateKeyboard();
            this.currentTravelTime += (float)gameTime.TotalSeconds;

            // When the scene ends, GAMEOVER is forced, and no case below handles it.
            if (this.scene.state == ScreenStates.End)
            {
                this.mode = MODE.GAMEOVER;
            }

            switch (this.mode)
            {
                case ChaserAIPlayerBehavior.MODE.RUNAROUND:
                    this.UpdateRunAroundMode(gameTime);
                    break;

                case ChaserAIPlayerBehavior.MODE.IDLE:
                    this.UpdateIdleMode(gameTime);
                    break;

                case ChaserAIPlayerBehavior.MODE.WAIT:
                    this.UpdateWaitMode(gameTime);
                    break;

                case ChaserAIPlayerBehavior.MODE.CHASE:
                    this.UpdateChaseMode(gameTime);
                    break;
            }
        }

        private void UpdateMode(ChaserAIPlayerBehavior.MODE newMode)
        {
            // Clearing the timer here is what lets IDLE and WAIT measure time spent in the current
            // mode.
            this.currentTravelTime = 0f;
            this.mode = newMode;
            switch (newMode)
            {
                case ChaserAIPlayerBehavior.MODE.CHASE:
                    this.SelectNewWayPoint();
                    this.player.animation.PlayAnimation("Climb", true);
                    break;

                case ChaserAIPlayerBehavior.MODE.WAIT:
                    this.player.animation.StopAnimation();
                    break;
            }
        }

        private void UpdateRunAroundMode(TimeSpan gameTime)
        {
            this.towerDegree += (float)gameTime.TotalSeconds * this.runAroundSpeed;
            this.UpdateXZPosition((float)Math.PI / 2f);
        }

        /// <summary>
        /// Starts once more than timeToStartChasing seconds have passed in IDLE and the hero has
        /// climbed above chaseDistance. For example, on EASY this needs 10 s with the hero above
        /// height 20.
        /// </summary>
        private void UpdateIdleMode(TimeSpan gameTime)
        {
            if ((this.currentTravelTime > this.timeToStartChasing) && (this.hero.Transform3D.Position.Y > chaseDistance))
            {
                this.player.IsVisible = true;
                SoundsManager.Instance.PlaySound(SOUNDS.EvilGuy, 1f);
                this.UpdateMode(ChaserAIPlayerBehavior.MODE.CHASE);
            }
        }

        private void UpdateWaitMode(TimeSpan dt)
        {
            if (this.currentTravelTime > this.totalWaitTime)
            {
                this.UpdateMode(ChaserAIPlayerBehavior.MODE.CHASE);
            }
        }

        private void UpdateChaseMode(TimeSpan dt)
        {
            // After CatchHero, the target follows the hero's current angle and height every frame.
            // willCatch stays set until Reset.
            if (this.targetWaypoint.willCatch)
            {
                this.targetWaypoint.angle = this.hero.towerDegree;
                this.targetWaypoint.height = this.hero.Transform3D.Position.Y;
            }

            this.UpdatePosition(dt);

            // Catch test: within 10 degrees around the tower and less than 3 units apart
            // vertically. StartGameOverMode only acts if the scene has not already ended.
            if (MathUtils.DistanceBetweenDegree(this.towerDegree, this.hero.towerDegree) <= 10 && Math.Abs(this.DistanceToHero()) < 3)
            {
                this.StartGameOverMode();
            }

            // Each move lasts its travelTime. WAIT then pauses for totalWaitTime before the next
            // waypoint is picked.
            if (this.currentTravelTime >= this.targetWaypoint.travelTime)
            {
                this.UpdateMode(ChaserAIPlayerBehavior.MODE.WAIT);
                return;
            }
        }

        private void SelectNewWayPoint()
        {
            // delta is positive when the hero is above. Within jumping range the chaser heads
            // straight for the hero's angle and height0. Otherwise it moves one vertical step
            // toward the hero.
            float delta = this.DistanceToHero();
            if (Math.Abs(delta) < BasePlayerBehavior.maxJumpHeight)
            {
                this.targetWaypoint.angle = this.hero.towerDegree;
                this.targetWaypoint.height = this.hero.height0;
            }
            else // different platform
            {
                // DeltaToHero gives -1, 0 or +1, so a distant hero moves the angle by at most one
                // degree per waypoint. For example, on EASY a hero 30 units above and beyond
                // maxJumpHeight gives a target of current Y + 10, reached in 0.75 s.
                this.targetWaypoint.angle = this.towerDegree + this.DeltaToHero();

                this.targetWaypoint.height = this.Transform3D.Position.Y + this.verticalSpeed * (delta < 0 ? -1 : +1);
            }
            this.targetWaypoint.travelTime = .75f;
            this.UpdateInitialWaypoint();
            this.currentTravelTime = 0;
        }

        private void UpdatePosition(TimeSpan dt)
        {
            float horizontalDelta = this.DistanceToHero();

            // Height runs linearly from initialWaypoint.height at time 0 to targetWaypoint.height
            // at travelTime.
            float yDelta = this.targetWaypoint.height - this.initialWaypoint.height;
            this.Transform3D.Position.Y = Linear(this.currentTravelTime, this.initialWaypoint.height, yDelta, this.targetWaypoint.travelTime);

            // Within 2 degrees of the hero the angle is held. Otherwise it turns at a constant
            // rate, covering the signed angle between the two waypoints over travelTime; for
            // example, 1 degree over 0.75 s is about 1.33 degrees per second.
            if (MathUtils.DistanceBetweenDegree(this.towerDegree, this.hero.towerDegree) > 2)
            {
                float angularSpeed = MathUtils.SignedAngleTo(this.initialWaypoint.angle, this.targetWaypoint.angle) / this.targetWaypoint.travelTime;
                this.towerDegree += angularSpeed * (float)dt.TotalSeconds;
            }
            this.UpdateXZPosition();
        }

        private float DistanceToHero()
        {
            return this.hero.Transform3D.Position.Y - this.Transform3D.Position.Y;
        }

        private float DeltaToHero()
        {
            float delta = MathUtils.SignedAngleTo(this.towerDegree, this.hero.towerDegree);
            // Outside ±deadAngle (5 degrees) the hero's side is reported as -1 or +1; inside it,
            // as 0.
            if (delta < -this.deadAngle)
            {
                return -1;
            }

            if (delta > this.deadAngle)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// extraRotation is added to the Y rotation: π by default, π/2 when called from RUNAROUND.
        /// </summary>
        private void UpdateXZPosition(float extraRotation = (float)Math.PI)
        {
            // Wraps the angle into [0, 360): -30 becomes 330 and 370 becomes 10. An angle below
            // -360 is still negative after the % step.
            if (this.towerDegree < 0)
            {
                this.towerDegree += 360;
            }

            this.towerDegree %= 360f;

            float angle = MathHelper.ToRadians(this.towerDegree);

            // Below Segment.height the chaser sits 3 units outside the tower radius; above it, 1
            // unit.
            float defaultRadio = this.Transform3D.Position.Y < Segment.height ? 3f : 1f;

            this.Transform3D.Position.X = (float)Math.Sin(angle) * (Segment.radio + defaultRadio);
            this.Transform3D.Position.Z = (float)Math.Cos(angle) * (Segment.radio + defaultRadio);
            this.Transform3D.Rotation.Y = angle + extraRotation;
        }

        private void UpdateInitialWaypoint()
        {
            this.initialWaypoint.angle = this.towerDegree;
            this.initialWaypoint.height = this.Transform3D.Position.Y;
        }

        private void StartGameOverMode()
        {
            if (this.scene.state != ScreenStates.End)
            {
                this.player.animation.StopAnimation();
                this.mode = ChaserAIPlayerBehavior.MODE.GAMEOVER;
                SantaCaptured = true;
            }
        }

        private float EaseOutQuart(float time, float startValue, float change, float duration)
        {
            time /= duration;
            time--;
            return (-change * (((time * time) * time) * time - 1f)) + startValue;
        }

        /// <summary>
        /// Linear interpolation: time 0 gives startValue, and time equal to duration gives
        /// startValue + change.
        /// </summary>
        private float Linear(float time, float startValue, float change, float duration)
        {
            return (((change * time) / duration) + startValue);
        }

        #region GrinchManualControlInterface members
        /// <summary>
        /// Sends the chaser to the hero's angle, distanceFromSanta below the hero, over a random
        /// 0.5 to 2.5 seconds, and returns that time. It only retargets through MoveTo and never
        /// changes mode. If called in WAIT, the target is replaced when CHASE selects its next
        /// waypoint.
        /// </summary>
        public float CloseToHero(float distanceFromSanta)
        {
            float height = this.hero.Transform3D.Position.Y - distanceFromSanta;
            float travelTime = (float)WaveServices.Random.NextDouble() * 2 + 0.5f;
            this.MoveTo(this.hero.towerDegree, height, travelTime);
            return travelTime;
        }

        public void CatchHero()
        {
            float travelTime = (float)WaveServices.Random.NextDouble() * 2 + 0.5f;
            this.targetWaypoint.willCatch = true;
            this.MoveTo(this.hero.towerDegree, this.hero.Transform3D.Position.Y, travelTime);
        }

        /// <summary>
        /// Restarts the move from the chaser's current angle and height, so interpolation begins
        /// where it is.
        /// </summary>
        private void MoveTo(float angle, float height, float travelTime)
        {
            this.targetWaypoint.angle = angle;
            this.targetWaypoint.height = height;
            this.targetWaypoint.travelTime = travelTime;
            this.currentTravelTime = 0;
            this.UpdateInitialWaypoint();
        }

        private WaveEngine.Framework.Services.Input inputService;
        private WaveEngine.Common.Input.KeyboardState beforeKeyboardState;

        /// <summary>
        /// Each action fires once per press: the key must be pressed now and released in the
        /// previous state. That previous state is saved every frame in any mode.
        /// </summary>
        private void UpdateKeyboard()
        {
            this.inputService = WaveEngine.Framework.Services.WaveServices.Input;

            if (this.mode == MODE.CHASE || this.mode == MODE.WAIT)
            {
                if (this.inputService.KeyboardState.C == WaveEngine.Common.Input.ButtonState.Pressed && this.beforeKeyboardState.C == WaveEngine.Common.Input.ButtonState.Release)
                {
                    this.CatchHero();
                }

                if (this.inputService.KeyboardState.L == WaveEngine.Common.Input.ButtonState.Pressed && this.beforeKeyboardState.L == WaveEngine.Common.Input.ButtonState.Release)
                {
                    this.CloseToHero(0.5f);
                }
            }

            this.beforeKeyboardState = this.inputService.KeyboardState;
        }
        #endregion
    }
}
