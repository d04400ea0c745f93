/*
 * Steers a computer-controlled climber around the tower by changing its angle, while the base
 * class handles jumping, landing and collisions. Each Update runs a small state machine: IDLE
 * waits for enough bounces and then calls GoSeeking, which picks a target ledge from the current
 * and neighbouring segments and sets a direction of -1 or +1. SEEKING picks again once a time
 * limit passes, and WIN stops all sideways movement. The base class's ledge and ground events
 * count bounces, record visited ledges and return the AI to IDLE. Reset applies the difficulty
 * settings, which tune speed, waiting, random picking and a repeating power-up timer.
 */
namespace SaveThePrincessProject.Players
{
    using System;
    using System.Collections.Generic;
    using WaveEngine.Common;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Framework.Managers;
    using WaveEngine.Framework.Services;
    using WaveEngineOUYA;
    using SaveThePrincessProject.Towers;
    using SaveThePrincessProject.Towers.Ledges;
    using SaveThePrincessProject.Towers.Coins;
    using SaveThePrincessProject.Towers.Boosts;
    using SaveThePrincessProject.Towers.Legdes;

    public abstract class BaseAIPlayerBehavior : BasePlayerBehavior
    {
        /// <summary>
        /// The level of difficulty of the AI
        /// </summary>
        public AILEVEL Difficulty { get; set; }

        /// <summary>
        /// Starts as IDLE. It becomes SEEKING only when GoSeeking finds a target, goes back to IDLE
        /// on any ledge touch or teleport, and becomes WIN once the player reaches the top of a
        /// non-dynamic tower.
        /// </summary>
        protected AISTATE currentState;

        protected BaseLedge targetLedge;

        protected BaseLedge currentLedge;

        protected List<BaseLedge> reachableLedges;

        /// <summary>
        /// Direction sign taken from CalculateNewDelta (-1 or 1), or 0 while idle; GetDeltaMovement
        /// multiplies it by the speed factors.
        /// </summary>
        protected float currentDelta;

        /// <summary>
        /// Counts ledge and ground touches since the last GoSeeking or GoIdle; Update compares it
        /// against idleBounces before seeking again.
        /// </summary>
        private int bounces;

        private int idleBounces;

        /// <summary>
        /// Ledges touched since the last clear; these are left out of the candidates so the AI does
        /// not aim for one it already stood on. It is cleared when no candidate remains, or on
        /// Reset.
        /// </summary>
        protected HashSet<BaseLedge> visitedLedges;

        /// <summary>
        /// Chance of picking a random reachable ledge instead of GetBestLedge, for example 0.2 on
        /// HARD.
        /// </summary>
        private float randomSelection;

        /// <summary>
        /// Milliseconds spent in SEEKING; when it reaches MAX_SEEK_TIME (3000) the target is chosen
        /// again.
        /// </summary>
        private float seekTime;

        //Default values withstand a ledge of one level above current and does'nt need to be
        //within degrees reach
        private float maxReachableAngle = 30;
        /// <summary>
        /// Each failed seek widens maxReachableAngle by 30 from this base; finding a target or
        /// going idle restores it.
        /// </summary>
        private float baseMaxReachableAngle = 30;

        /// <summary>
        /// Speed multiplier applied to every sideways step, from 1.1 on EASY to 1.5 on HARD.
        /// </summary>
        private float deltapowerUp = 1;
        private float MAX_SEEK_TIME = 3000;

        private List<Predicate<int>> powerUpFiringConditions;

        // The player is the local player.
        protected BasePlayerBehavior heroBehavior;

        /// <summary>
        /// Compared against a random double in EvaluateFireForDifficulty; a value of 1 makes that
        /// check always pass.
        /// </summary>
        private float powerupUsageChance;

        //probability to trigger a power up if it is the case.
        //Less time time greater is the chance.
        private float powerupChanceTime;

        protected float timeToStartChasing = 1f;

        /// <summary>
        /// The event handlers are attached here, so every touch reported by the base class updates
        /// bounces and state from the first frame.
        /// </summary>
        public BaseAIPlayerBehavior(BasePlayer player, float initialGroundHeight, float initialTowerDegree, AILEVEL difficulty = AILEVEL.HARD)
            : base(player, initialGroundHeight, initialTowerDegree)
        {
            this.visitedLedges = new HashSet<BaseLedge>();
            this.powerUpFiringConditions = new List<Predicate<int>>();
            this.ledgeTouched += this.TargetReached;
            this.groundTouched += this.GroundWasTouched;
            this.Difficulty = difficulty;
        }

        private bool isFirstSeek = true;
        /// <summary>
        /// Needs the hero entity and its LocalPlayerBehavior to exist when dependencies resolve; if
        /// either is missing, it throws.
        /// </summary>
        protected override void ResolveDependencies()
        {
        	base.ResolveDependencies();

            //find the player id number
            var heroEntity = this.EntityManager.Find<BasePlayer>(heroName);
            if (heroEntity == null)
            {
                throw new Exception("Could not find hero: " + heroName);
            }
            else
            {
                Console.WriteLine("Found hero: " + heroName);
            }

            this.heroBehavior = heroEntity.Entity.FindComponent<LocalPlayerBehavior>();
            if (heroBehavior == null)
            {
                throw new Exception("Could not find LocalPlayerBehavior for: " + heroName);
            }
            else
            {
                Console.WriteLine("Found LocalPlayerBehavior for: " + heroName);
            }

        }


        /// <summary>
        /// Difficulty values are applied only here, through SetupDifficulty, so a changed
        /// Difficulty takes effect at the next Reset.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.powerupUsageChance = 0;
            this.bounces = 0;
            this.seekTime = 0;
            this.isFirstSeek = true;
            this.currentState = AISTATE.IDLE;
            this.maxReachableAngle = this.baseMaxReachableAngle;
            this.visitedLedges.Clear();
            SetupDifficulty();
        }

        private void SetupDifficulty()
        {
            // The condition list is rebuilt rather than appended to, so repeated resets do not
            // stack duplicate conditions.
            this.powerUpFiringConditions.Clear();
            this.powerUpFiringConditions.Add(this.EvaluateFireForDifficulty);
            switch (this.Difficulty)
            {
                case AILEVEL.EASY:
                    this.deltapowerUp = 1.1f;
                    this.idleBounces = 2;
                    this.randomSelection = 0.6f;
                    this.powerupUsageChance = 0.2f;
                    this.powerupChanceTime = 5000;
                    break;

                case AILEVEL.MEDIUM:
                    this.deltapowerUp = 1.2f;
                    this.idleBounces = 1;
                    this.randomSelection = 0.4f;
                    this.powerupUsageChance = 0.5f;
                    this.powerupChanceTime = 5000;

                    this.powerUpFiringConditions.Add(this.IsHeroHigher);
                    break;

                case AILEVEL.HARD:
                    this.deltapowerUp = 1.5f;
                    this.idleBounces = 0;
                    this.randomSelection = 0.2f;
                    this.powerupUsageChance = 1f;
                    this.powerupChanceTime = 2000;

                    this.powerUpFiringConditions.Add(this.IsHeroClose);
                    break;
            }

            // The named timer is removed before it is created again, so each Reset restarts it
            // with the new interval.
            WaveServices.TimerFactory.RemoveTimer("IAPowerUpTimer");
            WaveServices.TimerFactory.CreateTimer("IAPowerUpTimer", TimeSpan.FromMilliseconds(this.powerupChanceTime), () =>
			{
                this.TryToFirePowerUp();
            });
        }


        /// <summary>
        /// Jump parabola height0 + V0·t − G·t², where time is the base class's jump clock, which is
        /// reset to zero on each landing.
        /// </summary>
        public override float GetPlayerHeight(TimeSpan gameTime)
        {
            return this.height0 + (float)(BasePlayer.V0 * this.time - BasePlayer.G * Math.Pow(this.time, 2));
        }
        /// <summary>
        /// With a target within 20 degrees, speed scales down linearly so the AI slows as it closes
        /// in. For example, on HARD at 10 degrees and 60 fps: 1 × 1.5 × (10/20) / (60/60) = 0.75
        /// degrees per frame. At 30 fps the divisor is 0.5, which doubles the step.
        /// </summary>
        public override float GetDeltaMovement(TimeSpan gameTime)
        {
            //Rough fps scale factor
            if ((this.currentState == AISTATE.IDLE) || (targetLedge == null) || (this.currentState == AISTATE.WIN))
            {
                return 0;
            }
            float scaleDelta = 1.0f;
            if (targetLedge != null)
            {
                var angle = Math.Abs(AngleToLedge(this.targetLedge));

                if (angle < 20)
                {
                    scaleDelta = angle / 20.0f;
                }
            }
            return (this.currentDelta * this.deltapowerUp * scaleDelta) / (this.fps / OptimalFPS);
        }

        /// <summary>
        /// Clearing currentLedge makes IsReachable measure the next candidates from the ground,
        /// with its relaxed limits.
        /// </summary>
        protected void GroundWasTouched()
        {
            this.bounces++;
            this.currentLedge = null;
        }


        protected override void Update(TimeSpan gameTime)
        {

            base.Update(gameTime);
            if (!Tower.isDynamic && Transform3D.Position.Y >= highestHeight)
            {
                currentState = AISTATE.WIN;
            }
            switch (this.currentState)
            {
                case AISTATE.IDLE:
                    if (this.bounces >= this.idleBounces)
                    {
                        this.GoSeeking();
                    }
                    break;

                case AISTATE.SEEKING:
                    // TimeSpan.Milliseconds is only the millisecond part of the frame time, so it
                    // matches the total only for frames shorter than a second.
                    this.seekTime += gameTime.Milliseconds;
                    if (this.seekTime >= this.MAX_SEEK_TIME)
                    {
                        this.GoSeeking();
                    }
                    break;
            }
        }


        private void TryToFirePowerUp()
        {
        }

        private bool IsHeroHigher(int t)
        {
            return this.heroBehavior.Transform3D.Position.Y > this.Transform3D.Position.Y;
        }

        private bool IsHeroClose(int t)
        {
            var distance = this.heroBehavior.Transform3D.Position.Y - this.Transform3D.Position.Y;
            // True when the hero is within 60 units vertically, whether above or below.
            return Math.Abs(distance) < 60;
        }

        private bool EvaluateFireForDifficulty(int t)
        {
            var usageChance = WaveServices.Random.NextDouble();
            return usageChance <= this.powerupUsageChance;
        }

        /// <summary>
        /// Bounces and seekTime reset whether or not a target is found. With no target the state
        /// stays IDLE: on HARD (idleBounces 0) the next Update retries at once with a 30-degree
        /// wider angle, while on EASY it waits for two more bounces. Clearing isFirstSeek limits
        /// the relaxed ground rules to the first search only.
        /// </summary>
        private void GoSeeking()
        {
            this.targetLedge = this.GetNewTargetLedge();
            this.bounces = 0;
            this.seekTime = 0;
            if (this.targetLedge != null)
            {
                this.maxReachableAngle = this.baseMaxReachableAngle;

                this.CalculateNewDelta();
                this.currentState = AISTATE.SEEKING;
            }
            else
            {
                this.maxReachableAngle += 30;
            }
            this.isFirstSeek = false;
        }

        private void CalculateNewDelta()
        {
            // A negative signed angle means the target lies toward decreasing degrees, so the AI
            // moves with -1.
            this.currentDelta = AngleToLedge(this.targetLedge) < 0 ? -1 : 1;
        }

        /// <summary>
        /// Any ledge touch, not only the target, counts as arrival and ends seeking.
        /// </summary>
        public void TargetReached(BaseLedge touchedLedge)
        {
            this.currentLedge = touchedLedge;
            this.visitedLedges.Add(touchedLedge);
            this.bounces++;
            if (currentState != AISTATE.IDLE)
            {
                this.GoIdle();
            }
        }

        private void GoIdle()
        {
            this.currentState = AISTATE.IDLE;
            this.bounces = 0;
            this.currentDelta = 0;
            this.maxReachableAngle = this.baseMaxReachableAngle;
        }

        /// <summary>
        /// One candidate is taken directly, and several are split between random and best choice.
        /// With none, the visited set is cleared so those ledges can be chosen on a later try, and
        /// null is returned.
        /// </summary>
        protected virtual BaseLedge GetNewTargetLedge()
        {
            BaseLedge newTargetLedge = null;
            this.UpdateReachableLedges();

            if (this.reachableLedges.Count == 1)
            {
                newTargetLedge = this.reachableLedges[0];
            }
            else if (this.reachableLedges.Count > 1)
            {
                // NextDouble lies in [0,1), so a randomSelection of 0.2 picks at random about one
                // time in five.
                if (this.randomSelection >= WaveServices.Random.NextDouble())
                {
                   newTargetLedge = this.GetRandomReachableLedge();
                }
                else
                {
                    newTargetLedge = this.GetBestLedge();
                }
            }
            else
            {
                this.visitedLedges.Clear();
            }

            return newTargetLedge;
        }

        private BaseLedge GetRandomReachableLedge()
        {
            int choice = WaveServices.Random.Next(0, this.reachableLedges.Count);
            return this.reachableLedges[choice];
        }

        /// <summary>
        /// Collects the ledges of the current segment and of its neighbours below and above (where
        /// they exist), then keeps those that are unvisited, reachable and not the ledge currently
        /// stood on.
        /// </summary>
        private void UpdateReachableLedges()
        {
            if (this.reachableLedges == null)
            {
                this.reachableLedges = new List<BaseLedge>();
            }
            else
            {
                this.reachableLedges.Clear();
            }


            List<BaseLedge> ledgesInArea = new List<BaseLedge>();
            ledgesInArea.AddRange(this.currentSegment.ledges);
            if (currentSegmentIndex > 0)
            {
                ledgesInArea.AddRange(Tower.Segments[currentSegmentIndex - 1].ledges);
            }
            if (currentSegmentIndex + 1 < Tower.Segments.Count)
            {
                ledgesInArea.AddRange(Tower.Segments[currentSegmentIndex + 1].ledges);
            }

            foreach (var ledge in ledgesInArea)
            {
                if (!this.visitedLedges.Contains(ledge) && this.IsReachable(ledge) && this.currentLedge != ledge)
                {
                    this.reachableLedges.Add(ledge);
                }
            }
        }


        /// <summary>
        /// Starting from the ground or on the first seek, the baseline is Y 0, the jump limit is 7
        /// and any angle is allowed. Otherwise the height gain must satisfy 0 ≤ Δ &lt;
        /// maxJumpHeight. For example, from a ledge at Y 20, a ledge at 18 fails because Δ = -2.
        /// WindowsIn ledges skip their own CollisionCondition.
        /// </summary>
        private bool IsReachable(BaseLedge ledge)
        {
            float currentLedgeY = this.currentLedge != null ? this.currentLedge.Position.Y : 0;

            float maxJump = BasePlayerBehavior.maxJumpHeight;
            float maxAngle = this.maxReachableAngle;
            if (this.currentLedge == null || this.isFirstSeek)
            {
                currentLedgeY = 0;
                maxJump = 7f;
                maxAngle = 360;
            }
            float heightDelta = ledge.position.Y - currentLedgeY;
            //Angle same considerations as height: if no current ledge setted then it does not mind to resolve it
            float aTo = Math.Abs(this.AngleToLedge(ledge));

            bool isWithinValueRange = 0 <= heightDelta && heightDelta < maxJump;
            bool angleOK = aTo <= maxAngle;
            bool collisionConditionsOk = true;
            if (!(ledge is WindowsIn))
            {
                collisionConditionsOk = ledge.CollisionCondition(ref this.player);
            }

            bool isReachable = (isWithinValueRange && angleOK && collisionConditionsOk);

            return isReachable;
        }

        /// <summary>
        /// Signed shortest angle from the AI's current tower position to the ledge, in [-180, 180).
        /// </summary>
        protected float AngleToLedge(BaseLedge ledge)
        {
            return this.AngleTo(this.towerDegree, ledge.angle);
        }

        public float AngleTo(float fromAngle, float toAngle)
        {
            // Signed shortest angle from fromAngle to toAngle, in the range -180 up to but not
            // including 180. For example, from 350 to 10 gives (10-350+180)%360 = -160; adding 360
            // gives 200, minus 180 gives +20.
            float difference = (toAngle - fromAngle + 180) % 360;

            // This is distance's sign correction
            if (difference < 0)
            {
                difference += 360;
            }
            return difference - 180;
        }


        /// <summary>
        /// Stops seeking and clears the direction, so the AI waits for bounces again from its new
        /// position.
        /// </summary>
        public void GotTeleported()
        {
            this.GoIdle();
        }

        public enum AILEVEL
        {
            EASY = 0, MEDIUM = 1, HARD = 2, 
        }

        protected enum AISTATE
        {
            IDLE, SEEKING, WIN
        }


        //Look for the best ledge as:
        //the closest angle and a min delta height
        protected virtual BaseLedge GetBestLedge()
        {
            BaseLedge bestLedge = null;
            float minAngle = float.MaxValue;

            //This min delta greatly improves playability and smoothness for the AI
            float minDelta = 0;
            float currentLedgeY,ledgeY,deltaY,angle;
            foreach (var ledge in this.reachableLedges)
            {

                currentLedgeY = this.currentLedge != null ? this.currentLedge.Position.Y : 0;

                ledgeY = ledge.Position.Y;
                deltaY = ledgeY - currentLedgeY;

                //Check delta
                if (deltaY >= -1)
                {
                    //Check angle
                    angle = Math.Abs(this.AngleToLedge(ledge));

                    // A candidate must be no wider in angle and no lower than the best found so
                    // far, so the result depends on list order. For example, after a ledge at 10
                    // degrees with Δ 5, a ledge at 5 degrees with Δ 3 is rejected because 3 < 5.
                    if ((angle <= minAngle) && deltaY >= minDelta)
                    {
                        minAngle = angle;
                        minDelta = deltaY;
                        bestLedge = ledge;
                    }
                }
            }

            return bestLedge;
        }


    }
}
