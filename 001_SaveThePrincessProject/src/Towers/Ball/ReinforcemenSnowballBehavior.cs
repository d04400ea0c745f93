/*
 * Drops a snowball near the player at random intervals once they climb past their best height.
 * While the scene is in game and the player is not boosting, each update compares the current
 * height with the recorded best and with the next launch height. When both are passed and the
 * owning entity is hidden, it shows a pulsing GUI warning and plays a warning sound. It then
 * starts a 0.85 s timer whose callback hides the warning and launches the snowball near the
 * player's angle. The warning entity is built on first use and then reused.
 */
using System;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using SaveThePrincessProject.Managers;
using WaveEngine.Framework.Managers;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Scenes;
using SaveThePrincessProject.Players;

namespace SaveThePrincessProject.Towers.Ball
{
    public class ReinforcemenSnowballBehavior : WaveEngine.Framework.Behavior
    {
        protected const int maxNextHeight = 100;
        
        /// <summary>
        /// Height that must be passed before the next launch; it starts at 450 and is raised after
        /// each launch.
        /// </summary>
        private float nextLaunch = 450f;
        private float recordHeight;

        private SnowBall snowBall;
        
        private BasePlayer player;
        private BasePlayerBehavior playerBehavior;
        
        private Entity warning;

        private double pulsationTime;
        private Transform2D transform;

        public ReinforcemenSnowballBehavior(SnowBall snowBall, BasePlayer player)
        {
            this.snowBall = snowBall;
            this.player = player;
            this.playerBehavior = player.Entity.FindComponentOfType<BasePlayerBehavior>();
        }

        public void ShowWarning()
        {
            if (this.warning == null)
            {
                // Built only once; later calls just make it visible again.
                this.warning = new Entity()
                    .AddComponent(new Transform2D() { X = 20, Y = 20 })
                    .AddComponent(new SpriteAtlas(Directories.UIPath + "UIAtlas.wpk", "snowball_warning"))
                    .AddComponent(new SpriteAtlasRenderer(DefaultLayers.GUI));

                // Cached so UpdatePulsation can scale the sprite every frame.
                this.transform = this.warning.FindComponentOfType<Transform2D>();

                this.EntityManager.Add(this.warning);
            }

            this.warning.IsVisible = true;
        }

        public void HideWarning()
        {
            // Requires ShowWarning to have run first, because warning stays null until then.
            this.warning.IsVisible = false;
        }

        protected override void Update(TimeSpan gameTime)
        {
            //Don't update when player is boosting
            if (player.isBoosting || ((BaseScene)Owner.Scene).state != ScreenStates.InGame)
            {
                // Returning here also freezes the warning's pulse.
                return;
            }

            float currentY = GameModel.Instance.CurrentHeight;

            // recordHeight tracks HighestHeight only while the player is below it. Example: with a
            // best of 300 and the player dropped to 280, recordHeight becomes 300, so the next
            // launch needs a height of at least 325.
            if (currentY < GameModel.Instance.HighestHeight)
            {
                recordHeight = GameModel.Instance.HighestHeight;
            }

            if (!Owner.IsVisible && currentY >= recordHeight + 25 && currentY > nextLaunch)
            {
                this.ShowWarning();

                // The offset is 2 * Segment.radio scaled by a random value centred on zero, so the
                // ball lands on either side of the player's angle.
                float speedDistance = 2 * Segment.radio;
                float angleOffset;
                angleOffset = (float)(speedDistance * (WaveServices.Random.NextDouble() - 0.5));

                //Play Warning
                SoundsManager.Instance.PlaySound(SOUNDS.Warning);
                

                // The player's angle and camera height are read when the timer fires 0.85 s later,
                // not now; only angleOffset is fixed at this point.
                WaveServices.TimerFactory.CreateTimer("snowball-timer", TimeSpan.FromSeconds(0.85), () => {
                    this.HideWarning();
                    this.snowBall.Launch(this.playerBehavior.towerDegree + angleOffset, this.playerBehavior.cameraHeight + 20);
                }, false);
                

                // Adds a random amount bounded by maxNextHeight to the current height, so another
                // launch needs further climbing.
                nextLaunch = currentY + WaveServices.Random.Next(ReinforcemenSnowballBehavior.maxNextHeight);
            }

            // The pulse runs only while the warning is shown; pulsationTime keeps accumulating
            // across warnings.
            if (this.warning != null && this.warning.IsVisible)
            {
                this.UpdatePulsation(gameTime);
            }
        }

        private void UpdatePulsation(TimeSpan gameTime)
        {
            this.pulsationTime += gameTime.TotalSeconds;

            // |cos(5t)| repeats about every 0.63 s and ranges from 0 to 1.
            float value = (float)Math.Abs(Math.Cos(this.pulsationTime * 5));

            // The clamp keeps the sprite at half size or more, so it holds at 0.5 for part of each
            // cycle.
            this.transform.XScale = this.transform.YScale = MathHelper.Clamp(value, 0.5f, 1);
        }
    }
}
