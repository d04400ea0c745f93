/*
 * Shows a tappable boost badge near the bottom-right corner of the GUI layer that blinks by
 * chaining two 0.33-second opacity fades. Each fade's Completed handler starts the other.
 * appearAnim's handler also counts cycles in repeat and ends the loop by hiding the panel once
 * maxRepeats is reached. Touches raise Clicked only while the panel is visible and no fade
 * sequence is running.
 */
using System;
using WaveEngine.Components.Gestures;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Physics2D;
using SaveThePrincessProject.Commons;
using WaveEngine.Framework.Services;

namespace SaveThePrincessProject.Scenes.UI
{
  public class BoostPanel : BaseDecorator
  {
    public delegate void BoostPanelClicked(BoostPanel button);
    /// <summary>
    /// Number of fade-outs before the blink loop stops; with 6, a Show runs seven fade-ins and six
    /// fade-outs, about 4.3 seconds at 0.33 s each.
    /// </summary>
    private const int maxRepeats = 6;

    private SingleAnimation appearAnim;
    private SingleAnimation disappearAnim;
    private AnimationUI animation;
    private int repeat;
    /// <summary>
    /// True while the blink loop runs; the touch handler ignores presses during that time.
    /// </summary>
    private bool isAnimation;
    public event BoostPanelClicked Clicked;

    public BoostPanel()
    {
      this.entity = new Entity("BoostPanel")
          .AddComponent(new Transform2D()
          {
            X = WaveServices.ViewportManager.VirtualWidth - 200,
            Y = WaveServices.ViewportManager.VirtualHeight - 100
          })
          .AddComponent(new RectangleCollider())
          .AddComponent(new TouchGestures())
          .AddComponent(new AnimationUI())
          .AddComponent(new SpriteAtlas(Directories.UIPath + "OUYA.wpk", "BoostPanel"))
          .AddComponent(new SpriteAtlasRenderer(DefaultLayers.GUI));

      this.animation = this.entity.FindComponent<AnimationUI>();
      TouchGestures gestures = this.entity.FindComponent<TouchGestures>();
      gestures.TouchPressed += (s, o) =>
        {
          if (this.IsVisible && !this.isAnimation && this.Clicked != null)
          {
            this.Clicked(this);
          }
        };

      this.IsVisible = false;
      this.repeat = 0;
      this.isAnimation = false;

      var duration = new Duration(TimeSpan.FromSeconds(0.33f));
      this.appearAnim = new SingleAnimation(0, 1, duration);
      this.appearAnim.Completed += (s, o) =>
        {
          // Tested after each fade-in finishes: repeat values 0 to 5 start another fade-out, and
          // at 6 the counter resets and the panel is hidden while fully opaque.
          if (this.repeat >= BoostPanel.maxRepeats)
          {
            this.repeat = 0;
            this.isAnimation = false;
            this.IsVisible = false;
            return;
          }

          this.animation.BeginAnimation(Transform2D.OpacityProperty, this.disappearAnim);
          this.repeat++;
        };

      this.disappearAnim = new SingleAnimation(1, 0, duration);
      this.disappearAnim.Completed += (s, o) => this.animation.BeginAnimation(Transform2D.OpacityProperty, this.appearAnim);
    }

    public void Show()
    {
      this.IsVisible = true;
      this.isAnimation = true;
      this.animation.BeginAnimation(Transform2D.OpacityProperty, this.appearAnim);
    }

    /// <summary>
    /// Starts a fade-out whose Completed handler starts appearAnim, so the panel rejoins the blink
    /// loop and is hidden only when that loop reaches maxRepeats.
    /// </summary>
    public void Hide()
    {
      this.isAnimation = true;
      this.animation.BeginAnimation(Transform2D.OpacityProperty, this.disappearAnim);
    }
  }
}
