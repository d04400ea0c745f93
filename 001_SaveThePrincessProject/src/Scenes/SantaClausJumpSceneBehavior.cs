/*
 * Runs the jump scene's per-frame logic, branching on the scene's state. During play it refreshes
 * the score and height labels and handles the mute and sound keys. It checks the three ways a run
 * can end and lets a gamepad X press spend 2500 coins on an extra-large boost. On the end screen,
 * an A press hides the results dialog once its animation has stopped, then restarts play; on the
 * menu, an arrow key or A starts play. The hero, its behavior and the villain's chaser behavior
 * are looked up once in ResolveDependencies and reused every frame, while inputService is
 * refreshed from WaveServices.Input by HandleKeyboard and by the menu branch.
 */
using System;
using WaveEngine.Common.Attributes;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Input;
using WaveEngine.Common.Math;
using WaveEngine.Components.Cameras;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Framework;
using WaveEngine.Framework.Physics2D;
using WaveEngine.Framework.Services;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Towers.Boosts;
using SaveThePrincessProject.Players.Concrete;

namespace SaveThePrincessProject.Scenes
{
  public class SantaClausJumpSceneBehavior : SceneBehavior
  {
    /// <summary>
    /// Camera-height distance, summed over consecutive fast-falling frames, beyond which
    /// CheckGameover ends the run.
    /// </summary>
    protected const float fallDistanceToGameover = 30;

    private SantaClausJumpScene scene;
    BasePlayerBehavior playerBehavior;
    BasePlayer player;
    ChaserAIPlayerBehavior grinchBehavior;
    /// <summary>
    /// amountFall of 0 means no fall is being tracked; a tracked fall starts at 1 so the two cases
    /// stay apart, and lastPlayerPosition holds the camera height from the previous tracked frame.
    /// </summary>
    float amountFall;
    float lastPlayerPosition;


    //INPUTS
    Input inputService;
    /// <summary>
    /// Keyboard state from the previous in-game frame, compared by HandleKeyboard so M and G act
    /// once per press rather than on every frame the key is held.
    /// </summary>
    KeyboardState beforeKeyboardState;
    GamePadState beforeGamepadState;

    public SantaClausJumpSceneBehavior()
      : base("SantaClausJumpSceneBehavior")
    {
    }

    /// <summary>
    /// The scene must be a SantaClausJumpScene with hero and villain set; otherwise the as-cast
    /// yields null and the next line throws.
    /// </summary>
    protected override void ResolveDependencies()
    {
      this.scene = this.Scene as SantaClausJumpScene;
      this.player = this.scene.hero;
      this.playerBehavior = this.scene.hero.Entity.FindComponentOfType<BasePlayerBehavior>();
      this.grinchBehavior = this.scene.villain.Entity.FindComponentOfType<ChaserAIPlayerBehavior>();
    }

    protected override void Update(TimeSpan gameTime)
    {
      if (this.scene.state == ScreenStates.InGame)
      {
        // HandleKeyboard must run before the X check below, because during play it is what assigns
        // inputService.
        this.UpdateLabels(gameTime);
        this.HandleKeyboard();
        this.CheckGameover();

        // X is read as held, not as a fresh press, so while it stays down the remaining conditions
        // alone decide whether another purchase happens.
        bool isXPressed = this.inputService.GamePadState.IsConnected && this.inputService.GamePadState.Buttons.X == ButtonState.Pressed;

        if (isXPressed && this.scene.extraBoostButton.IsVisible && !this.scene.hero.isBoosting)
        {
          // Spends 2500 coins, then forces the score panel to redraw so the lower total shows at
          // once.
          GameModel.Instance.TotalCoins -= 2500;
          this.scene.scorePanel.ForceUpdateScore();
          this.scene.hero.BoostType = BoostType.XLARGE;
          this.scene.hero.BoostCount = 3;
          this.scene.hero.Entity.FindComponentOfType<BasePlayerBehavior>().DoBoost(BoostType.XLARGE);

          // The button is hidden once 2500 coins or fewer remain; UpdateLabels also resets its
          // entity visibility on every frame from the capped total.
          if (GameModel.Instance.TotalCoins <= 2500)
          {
            this.scene.extraBoostButton.Hide();
          }
        }
      }
      else if (this.scene.state == ScreenStates.End)
      {
        bool isAPressed = this.inputService.GamePadState.IsConnected && this.inputService.GamePadState.Buttons.A == ButtonState.Pressed;
        if (isAPressed)
        {
          // The A press is ignored until the dialog's slide animation has stopped, so a held A
          // cannot hide it mid-animation.
          if (this.scene.gameDialog.animation.State == WaveEngine.Framework.Animation.AnimationState.Stopped)
          {
            this.scene.gameDialog.Hide();
            this.scene.UpdateState(ScreenStates.InGame);
          }
        }
      }
      else if (this.scene.state == ScreenStates.MenuPlay)
      {
        // The menu branch fetches the input service itself, because HandleKeyboard only runs
        // during play.
        this.inputService = WaveServices.Input;

        bool isArrowPressed = this.inputService.KeyboardState.IsConnected &&
                             (this.inputService.KeyboardState.Left == ButtonState.Pressed || this.inputService.KeyboardState.Right == ButtonState.Pressed);
        bool isAPressed = this.inputService.GamePadState.IsConnected && this.inputService.GamePadState.Buttons.A == ButtonState.Pressed;

        if (isArrowPressed || isAPressed)
        {
          this.scene.UpdateState(ScreenStates.InGame);
        }
      }
    }

    private void UpdateLabels(TimeSpan gameTime)
    {
      // Update score
      int step = (int)GameModel.Instance.CurrentHeight;
      // Coins banked plus coins picked up this run, capped at 10000; for example, 9000 + 2000
      // gives 10000. The button entity shows only above 2500, so exactly 2500 hides it.
      int points = (int)Math.Min(GameModel.Instance.TotalCoins + this.player.coins, 10000f);
      this.scene.extraBoostButton.Entity.IsVisible = points > 2500;
      this.scene.scorePanel.UpdateScore(step, points, gameTime);

      // When the height mark reports it is shown for this step, the score panel is swapped out and
      // a 3-second timer swaps them back.
      if (this.scene.heightMark.Show(step))
      {
        this.scene.scorePanel.Hide();
        WaveServices.TimerFactory.CreateTimer("height-mark-hide", TimeSpan.FromSeconds(3), () =>
          {
            this.scene.scorePanel.Show();
            this.scene.heightMark.Hide();
          }, false);
      }
    }

    private void HandleKeyboard()
    {
      this.inputService = WaveServices.Input;

      bool isMPressed = this.inputService.KeyboardState.M == ButtonState.Pressed;

      // Acts only on the frame M goes from released to pressed.
      if (isMPressed && this.beforeKeyboardState.M != ButtonState.Pressed)
      {
        Console.WriteLine("Mute");
        SoundsManager.Instance.ToggleMusic(MUSICS.None);
      }

      bool isGPressed = this.inputService.KeyboardState.G == ButtonState.Pressed;

      if (isGPressed && this.beforeKeyboardState.G != ButtonState.Pressed)
      {
        SoundsManager.Instance.PlaySound(SOUNDS.EvilGuy);
      }

      // Saved last so both checks above compare against the previous frame.
      this.beforeKeyboardState = this.inputService.KeyboardState;
    }

    private void CheckGameover()
    {
      // Checked first and returns at once, so a frame that ends the run through a hit does not
      // also run the fall and capture checks.
      if (this.scene.snowBall.IsVisible && this.scene.snowBall.CheckCollision(this.scene.hero))
      {
        SoundsManager.Instance.PlaySound(SOUNDS.Punch);
        this.scene.UpdateState(ScreenStates.End);
        return;
      }

      // If the player is falling too much, the game is over
      if (this.player.verticalSpeed < -0.4)
      {
        // Trace: the first fast-falling frame sets amountFall to 1 at camera height 100; frames at
        // 90 and 78 add 10 and 12, giving 23. Because the limit is tested before adding, the run
        // ends on the frame after the total passes 30. Any frame not falling faster than -0.4
        // resets tracking to 0.
        if (this.amountFall == 0)
        {
          this.amountFall = 1;
          this.lastPlayerPosition = this.playerBehavior.cameraHeight;
        }
        else
        {
          if (this.amountFall > SantaClausJumpSceneBehavior.fallDistanceToGameover)
          {
            SoundsManager.Instance.PlaySound(SOUNDS.Falling);
            this.scene.UpdateState(ScreenStates.End);
            return;
          }

          this.amountFall += (this.lastPlayerPosition - this.playerBehavior.cameraHeight);
          this.lastPlayerPosition = this.playerBehavior.cameraHeight;
        }
      }
      else
      {
        this.amountFall = 0;
      }

      // grinchBehavior may be null when the villain entity lacks that component; then capture is
      // never checked.
      if (this.grinchBehavior != null && this.grinchBehavior.SantaCaptured)
      {
        SoundsManager.Instance.PlaySound(SOUNDS.EvilGuy);
        this.scene.UpdateState(ScreenStates.End);
      }
    }
  }
}
