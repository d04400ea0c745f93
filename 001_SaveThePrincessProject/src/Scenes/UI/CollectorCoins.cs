/*
 * Animates one coin sprite flying from the screen centre toward the top-right corner of the
 * virtual viewport, shrinking slightly as it goes. The X, Y and scale animations are built once in
 * the constructor, and Collect restarts all of them together. The sprite is hidden again when the
 * X animation completes.
 */
using System;
using SaveThePrincessProject.Commons;
using WaveEngine.Common.Math;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace SaveThePrincessProject.Scenes.UI
{
  public class CollectorCoins : BaseDecorator
  {
    private SingleAnimation collectX;
    private SingleAnimation collectY;
    private SingleAnimation collectScale;

    private AnimationUI animation;
    private Transform2D transform;

    public CollectorCoins()
    {
      // Starts fully transparent and hidden so nothing shows until Collect.
      this.entity = new Entity("sprite")
          .AddComponent(new Transform2D()
          {
            Opacity = 0,
          })
          .AddComponent(new AnimationUI())
          .AddComponent(new Sprite(Directories.UIPath + "coinParticle.wpk"))
          .AddComponent(new SpriteRenderer(DefaultLayers.GUI));

      this.animation = this.entity.FindComponent<AnimationUI>();
      this.transform = this.entity.FindComponent<Transform2D>();
      this.IsVisible = false;

      float width = WaveServices.ViewportManager.VirtualWidth;
      float height = WaveServices.ViewportManager.VirtualHeight;

      var from = new Vector2(width / 2, height / 2);
      var duration = new Duration(TimeSpan.FromSeconds(0.4f));
      int margin = 80;
      // The end point sits 80 units in from the right and top edges; with a 1280x720 viewport, for
      // example, the coin moves from (640, 360) to (1200, 80) in 0.4 s.
      this.collectX = new SingleAnimation(from.X, width - margin, duration);
      this.collectY = new SingleAnimation(from.Y, margin, duration);
      this.collectScale = new SingleAnimation(1, 0.8f, duration);

      // All three animations share the 0.4 s duration, so hiding when X completes also ends the
      // visible Y and scale motion.
      this.collectX.Completed += (s, o) =>
        {
          this.transform.Opacity = 0;
          this.IsVisible = false;
        };
    }

    public void Collect()
    {
      this.IsVisible = true;
      this.transform.Opacity = 1;
      this.animation.BeginAnimation(Transform2D.XProperty, this.collectX);
      this.animation.BeginAnimation(Transform2D.YProperty, this.collectY);
      // The same collectScale animation drives both axes, so the coin shrinks uniformly from 1 to
      // 0.8.
      this.animation.BeginAnimation(Transform2D.XScaleProperty, this.collectScale);
      this.animation.BeginAnimation(Transform2D.YScaleProperty, this.collectScale);
    }
  }
}
