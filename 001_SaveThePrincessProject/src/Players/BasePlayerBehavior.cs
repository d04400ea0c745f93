/*
 * Moves a player around and up a cylindrical tower. Each Update advances a jump arc in time,
 * places the player on the tower's circle from an angle in degrees, and checks for landings on
 * ledges of the current segment while falling. Only the local player collects coins and boosts.
 * Subclasses supply the height formula and the sideways step per frame. The base raises
 * ledgeTouched, groundTouched, coinCollected and segmentChanged, which subclasses and other
 * components subscribe to. A landing sets time to zero and height0 just above the ledge, so
 * GetPlayerHeight starts a fresh arc from there.
 */
namespace SaveThePrincessProject.Players
{
    using System;
    using WaveEngine.Common;
    using WaveEngine.Common.Graphics;
    using WaveEngine.Common.Math;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Framework.Services;
    using WaveEngineOUYA;
    using SaveThePrincessProject.Commons;
    using SaveThePrincessProject.Towers;
    using SaveThePrincessProject.Towers.Ledges;
    using SaveThePrincessProject.Towers.Coins;
    using SaveThePrincessProject.Towers.Boosts;
    using SaveThePrincessProject.Towers.Legdes;
    using WaveEngine.Framework.Animation;
    using SaveThePrincessProject.Managers;
    using SaveThePrincessProject.Scenes;

    public abstract class BasePlayerBehavior : Behavior
    {
        /// <summary>
        /// Base height of the current jump arc: ledge Y + 3 after a landing, or 4 on the ground.
        /// </summary>
        public float height0;
        /// <summary>
        /// Follows the landing height; CheckCollisionLedges lowers it when the player falls well
        /// below.
        /// </summary>
        public float cameraHeight;
        /// <summary>
        /// Jump clock in game milliseconds divided by timeScale; zeroed at every landing.
        /// </summary>
        public float time;
        public float towerDegree;
        /// <summary>
        /// Set to -1 so the first Update always writes the X/Z position, since no real degree
        /// equals -1.
        /// </summary>
        public float lastTowerDegree;
        public float offsetRadio;
        public float fps;
        public float currentTime;
        public BaseLedge lastTouchedLedge;

        public abstract float GetPlayerHeight(TimeSpan gameTime);

        public abstract float GetDeltaMovement(TimeSpan gameTime);

        /// <summary>
        /// Caches the start position and first segment. The top height is the last segment's posY
        /// plus one segment height, which needs a non-empty Tower.Segments.
        /// </summary>
        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();

            this.lastPosition = this.Transform3D.Position;
            this.currentSegment = Tower.Segments[this.currentSegmentIndex];
            this.highestHeight = Tower.Segments[Tower.Segments.Count - 1].posY + Segment.height;
        }

        public BasePlayerBehavior(BasePlayer player, float initialGroundHeight, float initialTowerDegree)
            : base("BasePlayerBehavior")
        {
            this.initialTowerDegree = initialTowerDegree;
            this.initialGroundHeight = initialGroundHeight;
            this.towerDegree = initialTowerDegree;
            this.lastTowerDegree = -1;
            this.currentSegmentIndex = 0;
            this.lastSegmentIndex = -1;
            this.player = player;

            this.offsetRadio = Segment.radio + 1.5f;
            this.state = State.NORMAL;
            // maxJumpHeight is static and shared by all players. It is the peak of V0·t − G·t²:
            // the slope V0 − 2G·t is zero at t = V0/(2G), which gives V0²/(2G) − V0²/(4G) =
            // V0²/(4G).
            maxJumpHeight = (BasePlayer.V0 * BasePlayer.V0) / (4 * BasePlayer.G);
        }

        public virtual void Reset()
        {
            this.towerDegree = initialTowerDegree;
            this.lastTowerDegree = -1;
            this.height0 = initialGroundHeight;
            this.currentSegmentIndex = 0;
            this.lastSegmentIndex = -1;
            this.currentSegment = Tower.Segments[this.currentSegmentIndex];
            this.highestHeight = Tower.Segments[Tower.Segments.Count - 1].posY + Segment.height;
            this.currentTime = 0;
            this.player.verticalSpeed = 0;
        }

        /// <summary>
        /// Order matters here: jump and ledge checks compare against lastPosition from the previous
        /// frame, so lastPosition is updated only after all movement and the vertical speed are
        /// done.
        /// </summary>
        protected override void Update(TimeSpan gameTime)
        {
            UpdateCurrentTime(gameTime);
            this.currentSegmentIndex = GetCurrentTowerSegmentIndex();

            this.fps = OptimalFPS;
            // A zero-length frame keeps the 60 fps default; otherwise fps is 1/seconds, for
            // example 0.0333 s gives 30.
            if (gameTime.TotalSeconds > 0)
                this.fps = 1 / (float)gameTime.TotalSeconds;

            UpdateJump(gameTime);
            bool collidedLedge = CheckCollisionLedges(gameTime);
            //if is falling
            if (this.player.animation != null)
            {
                if (collidedLedge)
                {
                    this.player.animation.PlayAnimation("Up", false);
                }
                // The fall animation starts only after the previous animation stops and the player
                // moved down this frame.
                if (this.player.animation.State == AnimationState.Stopped && this.lastPosition.Y > Transform3D.Position.Y)
                {
                    this.player.animation.PlayAnimation("Down", false);
                }
            }

            if (this is LocalPlayerBehavior)
            {
                CheckCoinCollision();
                CheckCollisionBoost();
            }

            //***** APLICAMOS EL DELTA QUE SE LLEVO EL JUGADOR ********

            //Applies delta movement
            float deltaDegree = this.GetDeltaMovement(gameTime);
            this.towerDegree += deltaDegree;

            //Convert to radians
            float towerDegreeRadians = MathHelper.ToRadians(this.towerDegree);
            // Apply the move transformation to the player
            if (this.lastTowerDegree != this.towerDegree)
            {
                // Keeps the angle in [0,360): -5 becomes 355 and 365 becomes 5. The radians were
                // taken before this step, but sine and cosine give the same position either way.
                if (this.towerDegree < 0)
                {
                    this.towerDegree = this.towerDegree + 360;
                }
                this.towerDegree %= 360;
                // Below one segment height the player sits further out (radius + 4 instead of +
                // 1.5).
                this.offsetRadio = this.Transform3D.Position.Y < Segment.height ? Segment.radio + 4f : Segment.radio + 1.5f;
                this.Transform3D.Position.X = (float)Math.Sin(towerDegreeRadians) * this.offsetRadio;
                this.Transform3D.Position.Z = (float)Math.Cos(towerDegreeRadians) * this.offsetRadio;
                this.lastTowerDegree = this.towerDegree;
            }

            //Change player orientation and current state (Running right/left)
            if (deltaDegree > 0)
                this.state = State.RIGHT;
            else if (deltaDegree < 0)
                this.state = State.LEFT;
            else
                this.state = State.NORMAL;

            // Moving right or left turns the model 90 degrees to face along the tower's surface;
            // standing still faces outward by the tower angle.
            switch (this.state)
            {
                case State.NORMAL:
                    this.Transform3D.Rotation.Y = towerDegreeRadians;
                    break;

                case State.RIGHT:
                    this.Transform3D.Rotation.Y = towerDegreeRadians + MathHelper.ToRadians(90.0f);
                    break;

                case State.LEFT:
                    this.Transform3D.Rotation.Y = towerDegreeRadians + MathHelper.ToRadians(-90.0f);
                    break;
            }

            // Y change per millisecond times 10; for example, 0.5 units over 16 ms gives about
            // 0.31.
            this.player.verticalSpeed = (Transform3D.Position.Y - this.lastPosition.Y) / gameTime.TotalMilliseconds * 10;

            this.lastPosition = Transform3D.Position;


				// When the player is locked the event is not raised, but lastSegmentIndex still
				// updates, so that change is never reported later. The shared static args object
				// is reused for each raise.
				if (this.lastSegmentIndex != this.currentSegmentIndex)
				{
					if (segmentChanged != null && !this.player.locked)
					{
						segmentChangedArgs.SegmentIndex = currentSegmentIndex;
						segmentChanged(this, segmentChangedArgs);
					}

					this.lastSegmentIndex = this.currentSegmentIndex;
				}
        }


        protected void UpdateCurrentTime(TimeSpan gameTime)
        {
            this.currentTime += (float)gameTime.TotalMilliseconds;
        }

        /// <summary>
        /// At or below Y 4 the arc restarts from 4, which acts as the floor. lastTouchedLedge is
        /// cleared only if a groundTouched handler is attached.
        /// </summary>
        protected void UpdateJump(TimeSpan gameTime)
        {
            this.time += ((float)gameTime.Milliseconds / this.timeScale);
            this.Transform3D.Position.Y = GetPlayerHeight(gameTime);

            if (Transform3D.Position.Y <= 4f)
            {
                this.time = 0;
                this.height0 = 4f;
                this.cameraHeight = height0;

                if (this.player.animation != null)
                {
                    this.player.animation.PlayAnimation("Up", false);
                }

                if (this.groundTouched != null)
                {
                    groundTouched();
                    lastTouchedLedge = null;
                }
            }

            // On a non-dynamic tower, passing the top height ends the scene once; the state check
            // stops UpdateState from being repeated.
            if(Tower.isDynamic == false && this.Transform3D.Position.Y > this.highestHeight)
            {
                var myScene = (this.Owner.Scene as BaseScene);
                if (myScene.state != ScreenStates.End)
                {
                    myScene.UpdateState(ScreenStates.End);
                }
            }

        }

        public static float maxJumpHeight = 0;

        /// <summary>
        /// Landings are checked only while descending. A ledge is hit when it is within its
        /// collisionWidth in degrees, lies below the player by less than jumpCollision (3), the
        /// previous frame was at or above it, and its own condition passes. The first hit stops the
        /// search. WindowIn ledges keep the old height0 but still restart the arc.
        /// </summary>
        protected bool CheckCollisionLedges(TimeSpan gameTime)
        {
            int currentTowerSegment = this.GetCurrentTowerSegmentIndex();
            this.currentSegment = Tower.Segments[currentTowerSegment];

            bool collidedLedge = false;
            if (lastPosition.Y > Transform3D.Position.Y)
            {
                foreach (BaseLedge ledge in this.currentSegment.ledges)
                {
                    if (MathUtils.DistanceBetweenDegree(ledge.angle, towerDegree) <= ledge.collisionWidth)
                    {
                        if (ledge.position.Y < Transform3D.Position.Y && CollisionJump(ledge.position.Y, Transform3D.Position.Y))
                        {
                            if (ledge.CollisionCondition(ref this.player))
                            {
                                collidedLedge = true;

                                if (ledge.type != LedgeType.WindowIn)
                                {
                                    this.height0 = ledge.position.Y + 3f;
                                }
                                this.time = 0;
                                this.cameraHeight = height0;

                                switch (ledge.type)
                                {
                                    case LedgeType.Platform:
                                    case LedgeType.Drain:
                                        {
                                            SoundsManager.Instance.PlaySound(SOUNDS.Jump_Wood);
                                        }
                                        break;

                                    case LedgeType.Breakable:
                                    case LedgeType.Timber:
                                        {
                                            SoundsManager.Instance.PlaySound(SOUNDS.Jump_Shoe);
                                        }
                                        break;

                                    case LedgeType.Flag:
                                        {
                                            SoundsManager.Instance.PlaySound(SOUNDS.Jump_Dirt);
                                        }
                                        break;

                                    default:
                                        {
                                            // Picks a random footstep sound from the values below
                                            // Jump_Foot_MAX.
                                            SOUNDS index = (SOUNDS)(WaveServices.Random.NextInt() % (int)SOUNDS.Jump_Foot_MAX);
                                            SoundsManager.Instance.PlaySound(index);
                                        }
                                        break;
                                }

                                // lastTouchedLedge is recorded only when a ledgeTouched handler is
                                // attached.
                                if (this.ledgeTouched != null)
                                {
                                    ledgeTouched(ledge);
                                    lastTouchedLedge = ledge;
                                }
                                break;
                            }
                        }
                    }
                }

                // If the player did not land and the camera is more than 5 above them, it drops to
                // 15 below the player but not below 2. For example, camera 40 and player 30 gives
                // 15.
                if (!collidedLedge && cameraHeight > Transform3D.Position.Y + 5f)
                {
                    cameraHeight = Transform3D.Position.Y - 15f;
                    if (cameraHeight < 2f)
                    {
                        cameraHeight = 2f;
                    }
                }
            }

            return collidedLedge;
        }

        public delegate void LedgeTouched(BaseLedge touchedLedge);

        public delegate void GroundTouched();

        /// <summary>
        /// A coin taken within 800 ms of the previous one advances a combo index modulo 5, and a
        /// slower pickup resets it. The reward is (index+1)×5, so a chain gives 5, 10, 15, 20, 25
        /// and then starts again at 5.
        /// </summary>
        private void CheckCoinCollision()
        {
            foreach (BaseLedge ledge in this.currentSegment.ledges)
            {
                if ((ledge.coin != null) && (ledge.coin.IsVisible))
                {
                    if (this.Collision(ledge.coin.Position))
                    {
                        ledge.coin.IsVisible = false;
                        if (DateTime.Now.Subtract(this.lastCoinTime).TotalMilliseconds < coinTimeThreshold)
                        {
                            this.coinSoundIndex = (this.coinSoundIndex + 1) % 5;
                            if (this.coinSoundIndex == 0)
                            {
                                SoundsManager.Instance.PlaySound((SOUNDS)((int)SOUNDS.Coin1 + this.coinSoundIndex));
                            }
                        }
                        else
                        {
                            this.coinSoundIndex = 0;
                        }

                        SoundsManager.Instance.PlaySound((SOUNDS)((int)SOUNDS.Coin1 + this.coinSoundIndex));

                        this.player.coins += ((this.coinSoundIndex + 1) * 5);
                        this.lastCoinTime = DateTime.Now;

                        if (this.coinCollected != null)
                        {
                            this.coinCollected(this, new CoinCollectedArgs(this.player.coins, this.coinSoundIndex));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// At most one visible boost within reach is handled per frame. The count rises only while
        /// not boosting, and reaching boostThreshold (3) calls DoBoost. Taking a boost while
        /// falling from above it restarts the jump arc.
        /// </summary>
        private void CheckCollisionBoost()
        {
            foreach (Boost boost in this.currentSegment.boosts)
            {
                if (boost.entity.IsVisible)
                {
                    //PlayerCollision Boost
                    Vector3 boostPosition = boost.entity.FindComponent<Transform3D>().Position;
                    if (this.Collision(boostPosition))
                    {
                        //Si ya no está boosting lo toma
                        if (this.player.isBoosting == false)
                        {
                            this.player.BoostType = boost.type;
                            this.player.BoostCount++;
                            if (this.player.verticalSpeed < 0 && this.lastPosition.Y > boostPosition.Y)
                                this.time = 0;
                        }
                        boost.Take();

                        if (this.player.BoostCount == boostThreshold && this.player.isBoosting == false)
                        {
                            this.DoBoost(this.player.BoostType);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to apply a boost; the base does nothing.
        /// </summary>
        public virtual void DoBoost(BoostType type)
        {

        }

        //GetTowerSegmentIndex
        public int GetCurrentTowerSegmentIndex()
        {
            //Computes the new segment index
            int index = (int)Math.Floor(this.Transform3D.Position.Y / Segment.height);

            int originalIndex = -1;
            if (Tower.isDynamic)
            {
                originalIndex = index;
                index = -1;
                for (int i = 0; i < Tower.Segments.Count; i++)
                {
                    if (Tower.Segments[i].index == originalIndex)
                    {
                        index = i;
                        break;
                    }
                }
            }
            if (index > Tower.Segments.Count - 1)
            {
                index = Tower.Segments.Count - 1;
            }
            if (index < 0)
            {
                index = 0;
            }
            return index;
        }

        protected const float displacement = 1f;

        /// <summary>
        /// Vertical window, in world units, within which a falling player lands on a ledge below.
        /// </summary>
        protected const float jumpCollision = 3f;

        /// <summary>
        /// Radius, in world units, for picking up coins and boosts.
        /// </summary>
        protected const float powerCollision = 4f;

        protected const int boostThreshold = 3;

        [RequiredComponent]
        public new Transform3D Transform3D;

        protected const float OptimalFPS = 60f;

        public static readonly string heroName = "Arturus";

        public event SegmentChanged segmentChanged;

        public event LedgeTouched ledgeTouched;

        public event GroundTouched groundTouched;

        public event CoinCollected coinCollected;

        protected const float towerDegreeCollisionOffset = 20f;
        protected const float gravity = 9.8f;
        protected const float velocity0 = 12f;

        /// <summary>
        /// Static, so all players share this one instance and each raise overwrites its
        /// SegmentIndex.
        /// </summary>
        public static SegmentChangedEventArgs segmentChangedArgs = new SegmentChangedEventArgs(0);
        protected Vector3 lastPosition;
        protected BasePlayer player;
        /// <summary>
        /// Game milliseconds per unit of the jump clock; a larger value makes jumps slower.
        /// </summary>
        public float timeScale = 300f;

        protected const float coinTimeThreshold = 800f;
        DateTime lastCoinTime;
        int coinSoundIndex;

        protected float initialGroundHeight;
        protected float initialTowerDegree;
        public Segment currentSegment;
        public int currentSegmentIndex;
        public int lastSegmentIndex;
        public State state;
        protected float highestHeight;

        /// <summary>
        /// True only when the player is less than 3 above the ledge and was at or above it last
        /// frame, so a player who came from below passes through.
        /// </summary>
        private bool CollisionJump(float ledgeY, float playerY)
        {
            bool collisionJump = false;
            float collisionDistance = playerY - ledgeY;
            if (collisionDistance < jumpCollision)
            {
                if (this.lastPosition.Y >= ledgeY)
                {
                    collisionJump = true;
                }
            }

            return collisionJump;
        }


        /// <summary>
        /// Straight 3D distance below powerCollision counts as a pickup.
        /// </summary>
        private bool Collision(Vector3 ElementPosition)
        {
            bool collisionElement = false;
            Vector3 playerPosition = Transform3D.Position;
            float distancePlayerElement;
            Vector3.Distance(ref playerPosition, ref ElementPosition, out distancePlayerElement);
            if (distancePlayerElement < powerCollision)
            {
                collisionElement = true;
            }

            return collisionElement;
        }

        public enum State
        {
            NORMAL,
            RIGHT,
            LEFT
        }
    }
}
