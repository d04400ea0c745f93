/*
 * A screen-centred splash sprite on the GUI layer that starts fully transparent. Show plays a
 * splash sound and fades opacity in over half a second while both scales bounce from 0 to 1.6.
 * When the fade-in completes, a three-second fade-out starts. That chain is wired through the
 * Completed handler set up in the constructor.
 */
namespace SaveThePrincessProject.Effects
{
    using WaveEngine.Framework.Animation;
    using WaveEngine.Components.Graphics2D;
    using WaveEngine.Framework;
    using WaveEngine.Framework.Graphics;
    using WaveEngine.Framework.Services;
    using WaveEngine.Common.Math;
    using System;
    using SaveThePrincessProject.Managers;
    using SaveThePrincessProject.Commons;

    public class Stain : BaseDecorator
    {
        private const float SCALE = 1.6f;
        private SingleAnimation appearOpacity;
        private SingleAnimation appearScale;
        private SingleAnimation disappear;
        private AnimationUI animation;

        public Stain()
            : base()
        {
            // The viewport manager provides the virtual width and height, which are halved so the
            // sprite is placed at the screen centre.
            ViewportManager vpManager = WaveServices.GetService<WaveEngine.Framework.Services.ViewportManager>();

            // Opacity starts at 0, so the stain stays invisible until Show runs. The half-and-half
            // origin makes scaling grow from the sprite's centre.
            this.entity = new Entity("stain")
                .AddComponent(new Transform2D()
                {
                    XScale = Stain.SCALE,
                    YScale = Stain.SCALE,
                    Origin = Vector2.One / 2f,
                    X = vpManager.VirtualWidth / 2f,
                    Y = vpManager.VirtualHeight / 2f,
                    DrawOrder = 0.1f,
                    Opacity = 0f
                })
                .AddComponent(new AnimationUI())
                .AddComponent(new Sprite(Directories.TexturePath + "stainTexture.wpk"))
                .AddComponent(new SpriteRenderer(DefaultLayers.GUI));

            this.animation = this.entity.FindComponent<AnimationUI>();

            // Appearing
            this.appearOpacity = new SingleAnimation(0f, 1f, new Duration(TimeSpan.FromSeconds(0.5f)));
            // The same animation object drives both X and Y scale, so the sprite stays uniformly
            // scaled while it bounces in.
            this.appearScale = new SingleAnimation(0, Stain.SCALE, new Duration(TimeSpan.FromSeconds(0.5f)), EasingFunctions.Bounce);
            this.disappear = new SingleAnimation(1f, 0, new Duration(TimeSpan.FromSeconds(3)));

            // Only opacity has a follow-up animation. The scale stays at 1.6 while the sprite
            // fades out over three seconds.
            this.appearOpacity.Completed += (s, o) =>
            {
                this.animation.BeginAnimation(Transform2D.OpacityProperty, this.disappear);
            };
        }

        public void Show()
        {
            SoundsManager.Instance.PlaySound(SOUNDS.Splash);

            this.animation.BeginAnimation(Transform2D.OpacityProperty, this.appearOpacity);
            this.animation.BeginAnimation(Transform2D.XScaleProperty, this.appearScale);
            this.animation.BeginAnimation(Transform2D.YScaleProperty, this.appearScale);
        }
    }
}
