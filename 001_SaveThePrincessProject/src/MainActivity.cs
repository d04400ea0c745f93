using System;
using WaveEngine.Adapter;

namespace WaveEngineOUYA
{
    /// <summary>
    /// The game's activity, which Android starts: it runs <see cref="SaveThePrincessProject.Game"/>.
    /// </summary>
    public class MainActivity : AndroidApplication
    {
        private SaveThePrincessProject.Game game;

        /// <summary>
        /// Creates the game and initializes it with this activity.
        /// </summary>
        protected override void InitializeGame()
        {
            this.game = new SaveThePrincessProject.Game();
            this.game.Initialize(this);
        }

        /// <summary>
        /// Updates the game by a frame.
        /// </summary>
        /// <param name="elapsedTime">The time elapsed since the previous frame.</param>
        protected override void UpdateFrame(TimeSpan elapsedTime)
        {
            this.game.UpdateFrame(elapsedTime);
        }

        /// <summary>
        /// Draws a frame of the game.
        /// </summary>
        /// <param name="elapsedTime">The time elapsed since the previous frame.</param>
        protected override void DrawFrame(TimeSpan elapsedTime)
        {
            this.game.DrawFrame(elapsedTime);
        }
    }
}
