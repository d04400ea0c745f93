using SaveThePrincessProject.Commons;
using SaveThePrincessProject.Towers.Boosts;
using WaveEngine.Components.UI;
using WaveEngine.Framework.UI;

namespace SaveThePrincessProject.Scenes.UI
{
  /// <summary>
  /// The boost pickups counted toward the next boost, in the colour of the boost type.
  /// </summary>
  public class StorkBoostPanel : TextBlock
  {
    public StorkBoostPanel()
      : base("StorkBoostPanel")
    {
      this.FontPath = Directories.FontPath + "Homestead_24.wpk";
      this.Margin = new Thickness(20, 60, 0, 0);
      this.IsVisible = false;
    }

    /// <summary>
    /// Shows a player's boost after a change: "BOOST 2/3", or "BOOST!" while it runs.
    /// </summary>
    public void BoostChanged(object sender, BoostChangedEventArg e)
    {
      this.Text = e.isBoosting ? "BOOST!" : string.Format("BOOST {0}/3", e.count);
      this.Foreground = Boost.GetColor(e.type);
    }
  }
}
