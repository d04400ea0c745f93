using System;
using SaveThePrincessProject.Commons;
using WaveEngine.Common.Graphics;
using WaveEngine.Components.UI;
using WaveEngine.Framework.UI;

namespace SaveThePrincessProject.Scenes.UI
{
  /// <summary>
  /// Height and coins at the top left during play. The text is rewritten at most four times a
  /// second, and on the next update after ForceUpdateScore.
  /// </summary>
  public class ScorePanel : TextBlock
  {
    private static readonly TimeSpan refreshTime = TimeSpan.FromSeconds(0.25);
    private TimeSpan sinceRefresh;

    public ScorePanel()
      : base("ScorePanel")
    {
      this.FontPath = Directories.FontPath + "Homestead_24.wpk";
      this.Foreground = Color.White;
      this.Margin = new Thickness(20, 20, 0, 0);
      this.IsVisible = false;
    }

    public void Reset()
    {
      this.Text = string.Empty;
      this.ForceUpdateScore();
    }

    public void Show()
    {
      this.IsVisible = true;
    }

    public void Hide()
    {
      this.IsVisible = false;
    }

    public void ForceUpdateScore()
    {
      this.sinceRefresh = refreshTime;
    }

    public void UpdateScore(int heightStep, int coinPoints, TimeSpan gameTime)
    {
      this.sinceRefresh += gameTime;
      if (this.sinceRefresh >= refreshTime)
      {
        this.sinceRefresh = TimeSpan.Zero;
        this.Text = string.Format("{0}M  ${1}", heightStep, coinPoints);
      }
    }
  }
}
