namespace WaveEngine.Framework.Services
{
    using System;
    using WaveEngine.Common;
    using WaveEngine.Common.Input;

    /// <summary>
    /// Input service
    /// </summary>
    public sealed class Input : UpdatableService
    {
        /// <summary>
        /// The keyboard state
        /// </summary>
        public KeyboardState KeyboardState;

        /// <summary>
        /// The mouse state
        /// </summary>
        public MouseState MouseState;

        /// <summary>
        /// The gamepad state
        /// </summary>
        public GamePadState GamePadState;

        /// <summary>
        /// The touch panel state
        /// </summary>
        public TouchPanelState TouchPanelState;

        /// <summary>
        /// The AccelerometerState
        /// </summary>
        public AccelerometerState AccelerometerState;

        /// <summary>
        /// The CompassState
        /// </summary>
        public CompassState CompassState;

        /// <summary>
        /// The DisplayOrientationState
        /// </summary>
        public DisplayOrientationState DisplayOrientationState;

        private readonly IInput input;

        internal Input(IInput input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            this.input = input;
        }

        /// <summary>
        /// Updates the service using the specified game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public override void Update(TimeSpan gameTime)
        {
            // Each device is polled only while its last state reported connected. Once a poll
            // returns a disconnected state, that device is not polled again.
            if (this.KeyboardState.IsConnected)
            {
                this.KeyboardState = this.input.KeyboardGetState();
            }

            if (this.MouseState.IsConnected)
            {
                this.MouseState = this.input.MouseGetState();
            }

            if (this.GamePadState.IsConnected)
            {
                // The cached GamePadState always holds player one. Use GamePadGetState for other
                // players.
                this.GamePadState = this.input.GamePadGetState(PlayerIndex.One);
            }

            if (this.TouchPanelState.IsConnected)
            {
                this.TouchPanelState = this.input.TouchPanelGetState();
            }

            if (this.AccelerometerState.IsConnected)
            {
                this.AccelerometerState = this.input.AccelerometerGetState();
            }

            if (this.CompassState.IsConnected)
            {
                this.CompassState = this.input.CompassGetState();
            }

            if (this.DisplayOrientationState.IsConnected)
            {
                this.DisplayOrientationState = this.input.DisplayOrientationGetState();
            }
        }

        /// <summary>
        /// Gets the state for the specified <see cref="PlayerIndex"/>
        /// </summary>
        /// <param name="playerIndex">The <see cref="PlayerIndex"/> to get the state</param>
        /// <returns>The state for the specified <see cref="PlayerIndex"/></returns>
        public GamePadState GamePadGetState(PlayerIndex playerIndex)
        {
            return this.input.GamePadGetState(playerIndex);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Every state starts as connected so that the first Update polls each device once.
            this.KeyboardState = new KeyboardState { IsConnected = true };
            this.MouseState = new MouseState { IsConnected = true };
            this.GamePadState = new GamePadState { IsConnected = true };
            this.TouchPanelState = new TouchPanelState { IsConnected = true };
            this.AccelerometerState = new AccelerometerState { IsConnected = true };
            this.CompassState = new CompassState { IsConnected = true };
            this.DisplayOrientationState = new DisplayOrientationState { IsConnected = true };
        }
    }
}
