/*
 * A centred line of control help that stays hidden until Show makes it visible, after which a
 * timer hides it again four seconds later.
 */
using System;
using SaveThePrincessProject.Commons;
using WaveEngine.Common.Graphics;
using WaveEngine.Components.UI;
using WaveEngine.Framework.Services;
using WaveEngine.Framework.UI;

namespace SaveThePrincessProject.Scenes.UI
{
  /// <summary>
  /// How to play, in the middle of the screen.
  /// </summary>
  public class HelpPanel : TextBlock
  {
    public HelpPanel()
      : base("HelpPanel")
    {
      // Spanning the whole virtual width is what lets the centre alignment place the text in the
      // middle of the screen.
      this.Width = WaveServices.ViewportManager.VirtualWidth;
      this.FontPath = Directories.FontPath + "Homestead_24.wpk";
      this.TextAlignment = TextAlignment.Center;
      this.Foreground = Color.White;
      this.Text = "STICK: MOVE   X: EXTRA BOOST";
      // A 300-unit top margin keeps the help well below the height banner, whose margin is 20.
      this.Margin = new Thickness(0, 300, 0, 0);
      this.IsVisible = false;
    }

    /// <summary>
    /// Shows the help for 4 seconds.
    /// </summary>
    public void Show()
    {
      this.IsVisible = true;
      WaveServices.TimerFactory.CreateTimer("help-hide", TimeSpan.FromSeconds(4), () => this.IsVisible = false, false);
    }
  }
}
