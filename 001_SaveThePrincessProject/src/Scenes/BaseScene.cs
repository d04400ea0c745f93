using WaveEngine.Framework;

namespace SaveThePrincessProject.Scenes
{
    /// <summary>
    /// A scene that moves through the game's screen states and tells listeners of each change.
    /// </summary>
    public abstract class BaseScene : Scene
    {
        /// <summary>
        /// Handler of a screen state change.
        /// </summary>
        public delegate void ScreenStateChanged(ScreenStates oldState, ScreenStates newState, BaseScene scene);

        /// <summary>
        /// Raised after the state has changed.
        /// </summary>
        public event ScreenStateChanged ScreenStateChangedEvent;

        /// <summary>
        /// Gets the current screen state; it starts as Initial.
        /// </summary>
        public ScreenStates state { get; private set; }

        /// <summary>
        /// Stores the new state and raises ScreenStateChangedEvent with the old and new states.
        /// </summary>
        public virtual void UpdateState(ScreenStates newState)
        {
            ScreenStates oldState = this.state;
            this.state = newState;

            if (this.ScreenStateChangedEvent != null)
            {
                this.ScreenStateChangedEvent(oldState, newState, this);
            }
        }
    }
}
