/*
 * Keeps a light at a fixed height offset from the player's camera. The light's starting Y is
 * captured once when dependencies resolve, and on each frame the light's Y is set to that start
 * plus the camera height read from the player's BasePlayerBehavior.
 */
using System;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Common.Media;
using WaveEngine.Components.Animation;
using WaveEngine.Components.Graphics3D;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;
using WaveEngine.Materials;
using WaveEngine.Framework.Sound;
using SaveThePrincessProject.Players;

namespace SaveThePrincessProject.Lights
{
    public class LightBehavior : Behavior
    {
        [RequiredComponent]
        public Transform3D lightTransform;

        private float initialLightY;
        private BasePlayerBehavior playerBehavior;

        public LightBehavior(ref BasePlayer player) : base("LightBehavior")
        {
            // The lookup runs only once, so the player entity must already hold a
            // BasePlayerBehavior when this light is built.
            this.playerBehavior = player.Entity.FindComponentOfType<BasePlayerBehavior>();
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();
            this.initialLightY = lightTransform.Position.Y;
            
        }

        protected override void Update(TimeSpan gameTime)
        {
            this.lightTransform.Position.Y = this.initialLightY + playerBehavior.cameraHeight;
        }
    }
}
