/*
 * Displays a centred, full-width combo message 150 units below the top that grows and fades out
 * each time Show is called. The constructor builds the text, centres its text entity's transform
 * origin and prepares the scale and opacity animations. Show then swaps in the text and colour and
 * starts all three animations together.
 */
using System;
using SaveThePrincessProject.Commons;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Components.UI;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;
using WaveEngine.Framework.UI;

namespace SaveThePrincessProject.Scenes.UI
{
  public class ComboText : TextBlock
  {
    private SingleAnimation showScale;
    private SingleAnimation showOpacity;
    private AnimationUI animation;

    public ComboText()
      : base("ComboText")
    {
      this.Width = WaveServices.ViewportManager.VirtualWidth;
      this.FontPath = Directories.FontPath + "Showcard_Gothic_24.wpk";

      this.TextAlignment = TextAlignment.Center;
      this.Text = "Combo 2x";
      this.Foreground = Color.Yellow;
      this.HorizontalAlignment = HorizontalAlignment.Center;
      this.Margin = new Thickness(0, 150, 0, 0);
      this.Opacity = 0;
      this.IsVisible = false;

      // Centring the origin of the inner text entity makes the scale animation grow the text
      // around its middle rather than from a corner.
      Entity child = this.entity.FindChild("TextEntity");
      Transform2D transform = child.FindComponent<Transform2D>();
      transform.Origin = Vector2.One / 2;

      this.entity.AddComponent(new AnimationUI());
      this.animation = this.entity.FindComponent<AnimationUI>();
      // Scale runs 0.8 s, but opacity reaches 0 after 0.5 s and hides the control, so the last 0.3
      // s of growth is never seen.
      this.showScale = new SingleAnimation(1, 2, new Duration(TimeSpan.FromSeconds(0.8f)));
      this.showOpacity = new SingleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.5f)));
      this.showOpacity.Completed += (s, o) => this.IsVisible = false;
    }

    public void Show(string text, Color color)
    {
      // The text and colour given here replace the initial yellow "Combo 2x".
      this.IsVisible = true;
      this.Text = text;
      this.Foreground = color;
      this.animation.BeginAnimation(Transform2D.XScaleProperty, this.showScale);
      this.animation.BeginAnimation(Transform2D.YScaleProperty, this.showScale);
      this.animation.BeginAnimation(Transform2D.OpacityProperty, this.showOpacity);
    }
  }
}
