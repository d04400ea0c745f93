/*
 * Builds the end-of-run results dialog: a background panel, labels for current height, best height
 * and coin total, and a play button, laid out in a fixed-row grid. It starts hidden with a -700
 * top margin. Show refreshes the labels from GameModel and slides the dialog down 655 units with a
 * bounce, and Hide slides it back. Once the hide slide completes, the caller's handler runs and
 * the dialog turns invisible. The public animation field lets other code, such as the jump scene
 * behavior, wait until a slide has stopped before acting.
 */
using System;
using WaveEngine.Common.Graphics;
using WaveEngine.Components.UI;
using WaveEngine.Framework.UI;
using WaveEngine.Framework;
using WaveEngine.Framework.Graphics;
using SaveThePrincessProject.Managers;
using WaveEngine.Framework.Animation;
using SaveThePrincessProject.Commons;

namespace SaveThePrincessProject.Scenes.UI
{
  public class GameDialog : Grid
  {
    private SingleAnimation showAnimation;
    private SingleAnimation hideAnimation;
    /// <summary>
    /// Public so callers can read its State and hold input until a slide has stopped.
    /// </summary>
    public AnimationUI animation;
    private TextBlock score;
    private TextBlock bestScore;
    private TextBlock coins;
    /// <summary>
    /// Callback supplied by the creator, run when the hide animation finishes; it receives that
    /// animation's sender and arguments.
    /// </summary>
    EventHandler handler;

    public GameDialog(EventHandler handler)
    {
      this.handler = handler;

      //Set default attributes
      this.HorizontalAlignment = WaveEngine.Framework.UI.HorizontalAlignment.Center;
      this.Width = 459;
      this.Height = 640;
      // The negative top margin keeps the dialog above the visible area until Show animates its Y.
      this.Margin = new Thickness(0, -700, 0, 0);

      //Configure entity
      this.entity.AddComponent(new AnimationUI());
      this.animation = this.entity.FindComponent<AnimationUI>();

      #region Configure grid
      //Configure grid
      this.RowDefinitions.Add(
          new RowDefinition()
          {
            Height = new GridLength(230, GridUnitType.Fixed)
          });
      // Fixed row heights of 230, 88, 35, 51 and 17 add up to 421 of the 640 height, leaving 219
      // for the star row that holds the play button; rows 0 and 3 hold no control.
      this.RowDefinitions.Add(
          new RowDefinition()
          {
            Height = new GridLength(88, GridUnitType.Fixed)
          });
      this.RowDefinitions.Add(
          new RowDefinition()
          {
            Height = new GridLength(35, GridUnitType.Fixed)
          });
      this.RowDefinitions.Add(
          new RowDefinition()
          {
            Height = new GridLength(51, GridUnitType.Fixed)
          });
      this.RowDefinitions.Add(
          new RowDefinition()
          {
            Height = new GridLength(17, GridUnitType.Fixed)
          });
      this.RowDefinitions.Add(
          new RowDefinition()
          {
            Height = new GridLength(1, GridUnitType.Star)
          });
      this.ColumnDefinitions.Add(
          new ColumnDefinition()
          {
            Width = new GridLength(1, GridUnitType.Star)
          });
      #endregion

      var backgroundImage = new Image(Directories.UIPath + "BackgroundPanel.wpk");
      backgroundImage.Width = 459;
      backgroundImage.Height = 675;
      // Background uses a different DrawOrder from the labels (0.04) and the button (0.045), so it
      // and the controls layer in a fixed order.
      backgroundImage.DrawOrder = 0.06f;
      this.entity.AddChild(backgroundImage.Entity);

      #region Labels

      // The int cast truncates heights, so 12.9 shows as "12M"; these constructor texts are
      // replaced on every Show.
      string textScore = string.Format("{0}M", (int)GameModel.Instance.CurrentHeight);
      this.score = new TextBlock()
      {
        Text = textScore,
        Foreground = new Color(157, 22, 49, 255),
        DrawOrder = 0.04f,
        FontPath = Directories.FontPath + "Homestead_47.wpk",
        Margin = new Thickness(90, 0, 0, 0)
      };
      this.score.SetValue(GridControl.RowProperty, 1);
      this.score.SetValue(GridControl.ColumnProperty, 0);
      this.Add(this.score);

      string textBestScore = string.Format("{0}M", (int)GameModel.Instance.HighestHeight);
      this.bestScore = new TextBlock()
      {
        Text = textBestScore,
        Foreground = new Color(155, 150, 41, 255),
        DrawOrder = 0.04f,
        FontPath = Directories.FontPath + "Homestead_24.wpk",
        Margin = new Thickness(192, 0, 0, 0)
      };
      this.bestScore.SetValue(GridControl.RowProperty, 2);
      this.bestScore.SetValue(GridControl.ColumnProperty, 0);
      this.Add(this.bestScore);

      string textCoins = string.Format("COINS: ${0}", (int)GameModel.Instance.TotalCoins);
      this.coins = new TextBlock()
      {
        Text = textCoins,
        Foreground = new Color(157, 22, 49, 255),
        DrawOrder = 0.04f,
        FontPath = Directories.FontPath + "Homestead_35.wpk",
        Margin = new Thickness(90, 0, 0, 0)
      };
      this.coins.SetValue(GridControl.RowProperty, 4);
      this.coins.SetValue(GridControl.ColumnProperty, 0);
      this.Add(this.coins);
      #endregion

      var button = new PressedButton()
      {
        Width = 246,
        Height = 74,
        Text = string.Empty,
        BackgroundImage = Directories.UIPath + "OUYAPlayButton.wpk",
        PressedBackgroundImage = Directories.UIPath + "OUYAPlayButtonPressed.wpk",
        IsBorder = false,
        HorizontalAlignment = 
          WaveEngine.Framework.UI.HorizontalAlignment.Center,
        VerticalAlignment = 
          WaveEngine.Framework.UI.VerticalAlignment.Center,
        DrawOrder = 0.045f,
      };

      // The button only starts the hide slide; the handler runs later, when that slide completes.
      button.Click += (s, o) => this.Hide();

      button.SetValue(GridControl.RowProperty, 5);
      button.SetValue(GridControl.ColumnProperty, 0);
      this.Add(button);

      //Configure animations
      this.showAnimation = new SingleAnimation(0, 655, new Duration(TimeSpan.FromSeconds(0.8f)),
        EasingFunctions.BounceOut);
      this.hideAnimation = new SingleAnimation(655, 0, new Duration(TimeSpan.FromSeconds(0.8f)),
        EasingFunctions.BounceOut);
      this.hideAnimation.Completed += (s, o) =>
        {
          // The handler runs before IsVisible is cleared, so it still sees the dialog as visible.
          this.handler(s,o);
          this.IsVisible = false;
        };

      //Hide dialog
      this.IsVisible = false;
    }

    public void Show()
    {
      this.IsVisible = true;

      string textScore = string.Format("{0}M", (int)GameModel.Instance.CurrentHeight);
      this.score.Text = textScore;
      string textBestScore = string.Format("{0}M", (int)GameModel.Instance.HighestHeight);
      this.bestScore.Text = textBestScore;
      // The coin label is rewritten as "$" plus the total, without the "COINS: " prefix the
      // constructor used.
      string textCoins = string.Format("${0}", (int)GameModel.Instance.TotalCoins);
      this.coins.Text = textCoins;
      // Slides Y from 0 to 655 with a bounce over 0.8 s; Hide runs the reverse, from 655 to 0.
      this.animation.BeginAnimation(Transform2D.YProperty, this.showAnimation);
    }

    public void Hide()
    {
      this.animation.BeginAnimation(Transform2D.YProperty, this.hideAnimation);
    }
  }
}
