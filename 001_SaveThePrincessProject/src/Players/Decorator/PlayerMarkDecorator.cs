/*
 * Shows a screen-edge icon marking where this decorator's player is relative to a followed player
 * found by name. The constructor builds a hidden sprite entity at the bottom of the viewport and
 * adds it to the scene; ResolveDependencies then fetches its Transform2D, which Update needs. Each
 * frame the icon is shown only in game once the followed player's cameraHeight exceeds 20. It is
 * scaled by how far below the followed player this one is and slid sideways by their angular
 * offset around the tower.
 */
using System;
using System.Linq;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Framework.Services;
using WaveEngine.Common.Math;
using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Scenes;
using SaveThePrincessProject.Towers;
using WaveEngine.Framework.Sound;

namespace SaveThePrincessProject.Players.Decorator
{
    class PlayerMarkDecorator : PlayerDecorator
    {
        float markScale = 1f;

        const float minIconScale = .1f;
        const float maxIconScale = .8f;

        const float maxDistance = 100;
        const float minDistance = 10;

        Camera camera;
        Entity entity;
        Transform2D spriteTransform2D;
        BasePlayerBehavior player;
        Sprite sprite;
        BaseScene scene;

        public PlayerMarkDecorator(string iconFile, string name, BaseScene scene) : base()
        {
            // Origin (0.5, 1) with Y at the virtual height puts the icon's bottom centre on the
            // bottom edge of the screen.
            this.entity = new Entity("followIcon_" + iconFile)
            .AddComponent(new SpriteAtlas(Directories.UIPath + "UIAtlas.wpk", iconFile))
            .AddComponent(new SpriteAtlasRenderer(DefaultLayers.Opaque))
            .AddComponent(new Transform2D()
            {
                Y = WaveServices.ViewportManager.VirtualHeight,
                XScale = 1f,
                YScale = 1f,
                Origin = new Vector2(.5f, 1.0f),
            });
            this.scene = scene;
            this.scene.EntityManager.Add(entity);
            this.entity.IsVisible = false;
            // The followed entity must already be in the scene when this constructor runs.
            this.player = this.scene.EntityManager.Find(name).FindComponentOfType<BasePlayerBehavior>();
        }

        protected override void Update(TimeSpan gameTime)
        {
            // Visibility is decided here first; UpdateScreenIconPosition may hide the icon again
            // for small gaps.
            if (this.scene.state == ScreenStates.InGame && this.player.cameraHeight > 20f)
            {
                this.entity.IsVisible = true;
            }
            else 
            {
                this.entity.IsVisible = false;
            }
            this.UpdateScreenIconPosition(gameTime);
        }

        private void UpdateScreenIconPosition(TimeSpan dt)
        {
            // A gap above 100 aims for the minimum scale 0.1, a gap below 10 hides the icon, and
            // between them the target is 0.8·(1 − gap/100). For example, a gap of 50 aims for 0.4.
            float heightGap = this.player.height0 - this.baseBehavior.Transform3D.Position.Y;
            
            float currentScale = 0;

            if (heightGap > maxDistance)
            {
                currentScale = minIconScale;
            }
            else if (heightGap < minDistance)
            {
                this.entity.IsVisible = false;
            }
            else
            {
                currentScale = maxIconScale * (1 - heightGap / maxDistance);
            }

            // The scale drifts toward its target by 0.1 per second and never drops under 0.1, so a
            // hidden icon settles at the floor scale.
            this.markScale += (currentScale > this.markScale ? .1f : -.1f) * (float)dt.TotalSeconds;
            this.markScale = Math.Max(this.markScale, minIconScale);
            this.spriteTransform2D.XScale = this.spriteTransform2D.YScale = this.markScale;
            
            float delta = this.GetXDelta();            
            // The sine of the offset maps 0° to the centre and ±90° to 90% of the half-width
            // either side. For example, +90° puts the icon at 0.95 of the width, and 180° returns
            // it to the centre.
            delta *= WaveServices.ViewportManager.VirtualWidth/2 * .9f;
            this.spriteTransform2D.X = WaveServices.ViewportManager.VirtualWidth/2 + delta;
        }

        private float GetXDelta()
        {
            float delta = MathUtils.SignedAngleTo(this.player.towerDegree, this.baseBehavior.towerDegree);

            return (float)Math.Sin(MathHelper.ToRadians(delta));
        }

        protected override void ResolveDependencies()
        {
            base.ResolveDependencies();
            this.camera = this.RenderManager.Camera;
            this.spriteTransform2D = this.entity.FindComponentOfType<Transform2D>();
            this.sprite = this.entity.FindComponentOfType<Sprite>();

        }
    }
}
