using SaveThePrincessProject.Commons;
using WaveEngine.Common.Graphics;
using WaveEngine.Components.UI;
using WaveEngine.Framework.Services;
using WaveEngine.Framework.UI;

namespace SaveThePrincessProject.Scenes.UI
{
  /// <summary>
  /// A banner with the height, shown each time the climb passes another hundred metres.
  /// </summary>
  public class HeightMark : TextBlock
  {
    private const int markStep = 100;
    private int nextMark;

    public HeightMark()
      : base("HeightMark")
    {
      this.Width = WaveServices.ViewportManager.VirtualWidth;
      this.FontPath = Directories.FontPath + "Homestead_47.wpk";
      this.TextAlignment = TextAlignment.Center;
      this.Foreground = Color.Yellow;
      this.Margin = new Thickness(0, 20, 0, 0);
      this.IsVisible = false;
      this.Reset();
    }

    public void Reset()
    {
      this.nextMark = markStep;
    }

    public void Hide()
    {
      this.IsVisible = false;
    }

    /// <summary>
    /// Shows the mark when the height has reached the next one, e.g. "200M" at height 204, and
    /// returns true; otherwise returns false.
    /// </summary>
    public bool Show(int heightStep)
    {
      if (heightStep < this.nextMark)
      {
        return false;
      }

      this.Text = string.Format("{0}M", heightStep / markStep * markStep);
      this.nextMark = (heightStep / markStep + 1) * markStep;
      this.IsVisible = true;
      return true;
    }
  }
}
