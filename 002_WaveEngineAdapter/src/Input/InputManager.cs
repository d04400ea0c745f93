/*
 * Adapts OUYA console input to the engine's IInput contract by keeping gamepad and mouse state in
 * fields that persist between calls. The OnOUYAKeyDown, OnOUYAKeyUp, OnOUYAGenericMotionEvent and
 * OnOUYATouchEvent handlers take Android key and motion events and write into those fields. The
 * *GetState methods then read them, so a query shows whatever the most recent events left behind.
 * Keyboard, touch panel, accelerometer and compass are always reported as disconnected. Display
 * orientation is the only state read live from the platform, through the adapter's window.
 */
namespace WaveEngine.Adapter.Input
{
    using global::System;
    using Android.OS;
    using Android.Views;
    using WaveEngine.Common.Input;
    using WaveEngine.Common.Math;
    using Ouya.Console.Api;
    
    /// <summary>
    /// Input manager class.
    /// </summary>
    public class InputManager : IInput
    {
        /// <summary>
        /// Occurs when on orientation changed.
        /// </summary>
        public event EventHandler<OrientationChangedArgs> OnOrientationChanged;

        /// <summary>
        /// Occurs when on compass changed.
        /// </summary>
        public event EventHandler<CompassChangedArgs> OnCompassChanged;

        /// <summary>
        /// The mouse state.
        /// </summary>
        private MouseState mouseState = new MouseState();

        /// <summary>
        /// The gamepad state.
        /// </summary>
        private GamePadState[] gamePadState = new GamePadState[4];

        /// <summary>
        /// The display state.
        /// </summary>
        private DisplayOrientationState displayState = new DisplayOrientationState();

        /// <summary>
        /// The adapter.
        /// </summary>
        private Adapter adapter;

        /// <summary>
        /// Initializes a new instance of the <see cref="InputManager" /> class.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        public InputManager(Adapter adapter)
        {
            // The adapter is used only by DisplayOrientationGetState, to reach the default
            // display.
            this.adapter = adapter;
        }

        /// <summary>
        /// Keyboards the get state.
        /// </summary>
        /// <returns>
        /// State of keyboard.
        /// </returns>
        public KeyboardState KeyboardGetState()
        {
            // A fresh disconnected state is built on each call, so no keyboard input ever reaches
            // the engine through this manager.
            return new KeyboardState() { IsConnected = false };
        }

        /// <summary>
        /// Mouses the get state.
        /// </summary>
        /// <returns>
        /// State of mouse.
        /// </returns>
        public MouseState MouseGetState()
        {
            // The mouse is reported connected on every call, even before any mouse event has
            // arrived; its position and left button come only from the two motion handlers below.
            this.mouseState.IsConnected = true;

            return this.mouseState;
        }

        /// <summary>
        /// Gamepads the get state.
        /// </summary>
        /// <param name="playerIndex">Index of the player.</param>
        /// <returns>
        /// State of gamepad.
        /// </returns>
        public GamePadState GamePadGetState(PlayerIndex playerIndex)
        {
            int playerNum;
            // Converts the engine's player enum into a slot of the four-element state array;
            // PlayerIndex.Three, for example, selects slot 2.
            switch (playerIndex)
            {
                case PlayerIndex.One:
                    playerNum = 0;
                    break;
                case PlayerIndex.Two:
                    playerNum = 1;
                    break;
                case PlayerIndex.Three:
                    playerNum = 2;
                    break;
                case PlayerIndex.Four:
                    playerNum = 3;
                    break;
                // Any value outside the four named players falls back to slot 0, so it reads
                // player one's pad.
                default:
                    playerNum = 0;
                    break;
            }

            // The slot is marked connected on each query, whether or not a pad for that player has
            // sent any event.
            this.gamePadState[playerNum].IsConnected = true;
            return this.gamePadState[playerNum];
        }

        /// <summary>
        /// Touches the panelGet state.
        /// </summary>
        /// <returns>
        /// State of touch panel.
        /// </returns>
        public TouchPanelState TouchPanelGetState()
        {
            // Touch is never available here; pointer input is routed to the mouse state by
            // OnOUYATouchEvent instead.
            return new TouchPanelState() { IsConnected = false };
        }

        /// <summary>
        /// Accelerometers the get state.
        /// </summary>
        /// <returns>
        /// State of accelerometer.
        /// </returns>
        public AccelerometerState AccelerometerGetState()
        {
            // Reported disconnected on every call, so callers get no motion data from this
            // manager.
            return new AccelerometerState() 
            { 
                IsConnected = false 
            };
        }

        /// <summary>
        /// Compasses the get state.
        /// </summary>
        /// <returns>
        /// State of compass.
        /// </returns>
        public CompassState CompassGetState()
        {
            // Reported disconnected on every call; OnCompassChanged is never raised by the code in
            // this class.
            return new CompassState() 
            { 
                IsConnected = false 
            };
        }

        /// <summary>
        /// Displays the orientation get state.
        /// </summary>
        /// <returns>
        /// State of display orientation.
        /// </returns>
        public DisplayOrientationState DisplayOrientationGetState()
        {
            // Display.Orientation holds the rotation from the OUYA's natural landscape (TV)
            // orientation: 0 and 2 map to landscape, and a quarter turn (1 or 3) to portrait.
            var display = this.adapter.Window.WindowManager.DefaultDisplay;
            var nativeOrientation = display.Orientation;
            DisplayOrientation orientation = DisplayOrientation.Portrait;

            switch (nativeOrientation)
            {
                case 0:
                case 2:
                    orientation = DisplayOrientation.Landscape;
                    break;
                case 1:
                    orientation = DisplayOrientation.Portrait;
                    break;
                // Case 3 and any value outside 0 to 3 also produce portrait, the same result as
                // case 1.
                case 3:
                default:
                    orientation = DisplayOrientation.Portrait;
                    break;
            }

            // The same displayState instance is updated and returned on each call rather than a
            // new one being built.
            this.displayState.IsConnected = true;
            this.displayState.Orientation = orientation;

            return this.displayState;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            // Only finalization is suppressed; the stored states and the adapter reference are
            // left as they are.
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Turns a key press into a pressed button or a full trigger value in the slot of the
        /// player that owns the device.
        /// </summary>
        public bool OnOUYAKeyDown(Keycode keyCode, KeyEvent e)
        {
            // The player number indexes a four-slot array; a device that is no pad (-1) has no
            // slot, so its keys are left unhandled.
            int player = OuyaController.GetPlayerNumByDeviceId(e.DeviceId);
            if (player < 0)
            {
                return false;
            }

            switch (keyCode)
            {
                // The controller's Menu key is exposed to the engine as the Back button.
                case Keycode.Menu: //Menu
                    this.gamePadState[player].Buttons.Back = ButtonState.Pressed;
                    break;

                case Keycode.ButtonA: // A
                    this.gamePadState[player].Buttons.A = ButtonState.Pressed;
                    break;

                case Keycode.ButtonX: // X
                    this.gamePadState[player].Buttons.X = ButtonState.Pressed;
                    break;

                case Keycode.ButtonY: // Y
                    this.gamePadState[player].Buttons.Y = ButtonState.Pressed;
                    break;

                case Keycode.ButtonB: // B
                    this.gamePadState[player].Buttons.B = ButtonState.Pressed;
                    break;

                case Keycode.ButtonL1: // L1
                    this.gamePadState[player].Buttons.LeftShoulder = ButtonState.Pressed;
                    break;
                case Keycode.ButtonL2: // L2
                    // A digital L2 press pulls the left trigger fully to 1; an analog reading from
                    // OnOUYAGenericMotionEvent can later overwrite it, since whichever event
                    // arrives last wins.
                    this.gamePadState[player].Triggers.Left = 1f;
                    break;

                case Keycode.ButtonR1: // R1
                    this.gamePadState[player].Buttons.RightShoulder = ButtonState.Pressed;
                    break;
                case Keycode.ButtonR2: // R2
                    this.gamePadState[player].Triggers.Right = 1f;
                    break;

                case Keycode.ButtonThumbl: // LS
                    this.gamePadState[player].Buttons.LeftStick = ButtonState.Pressed;
                    break;
                case Keycode.ButtonThumbr: // RS
                    this.gamePadState[player].Buttons.RightStick = ButtonState.Pressed;
                    break;

                case Keycode.DpadUp: // DpadUp
                    this.gamePadState[player].DPad.Up = ButtonState.Pressed;

                    break;
                case Keycode.DpadDown: // DpadDown
                    this.gamePadState[player].DPad.Down = ButtonState.Pressed;
                    break;

                case Keycode.DpadLeft: // DpadLeft
                    this.gamePadState[player].DPad.Left = ButtonState.Pressed;

                    break;
                case Keycode.DpadRight: // DpadRight
                    this.gamePadState[player].DPad.Right = ButtonState.Pressed;

                    break;

                // ButtonC and ButtonZ are matched, but they change no state.
                case Keycode.ButtonC:
                    break;
                case Keycode.ButtonZ:
                    break;
            }

            // A pad's event is always reported as handled, including for keys that no case matches.
            return true;
        }

        /// <summary>
        /// Mirrors OnOUYAKeyDown, releasing the same buttons and returning triggers to 0, so each
        /// key has a matching press and release.
        /// </summary>
        public bool OnOUYAKeyUp(Keycode keyCode, KeyEvent e)
        {
            int player = OuyaController.GetPlayerNumByDeviceId(e.DeviceId);
            if (player < 0)
            {
                return false;
            }

            switch (keyCode)
            {
                case Keycode.Menu: //Menu
                    this.gamePadState[player].Buttons.Back = ButtonState.Released;
                    break;
                    
                case Keycode.ButtonA: // A
                    this.gamePadState[player].Buttons.A = ButtonState.Released;
                    break;
                    
                case Keycode.ButtonX: // X
                    this.gamePadState[player].Buttons.X = ButtonState.Released;
                    break;
                    
                case Keycode.ButtonY: // Y
                    this.gamePadState[player].Buttons.Y = ButtonState.Released;
                    break;
                    
                case Keycode.ButtonB: // B
                    this.gamePadState[player].Buttons.B = ButtonState.Released;
                    break;

                case Keycode.ButtonL1: // L1
                    this.gamePadState[player].Buttons.LeftShoulder = ButtonState.Released;
                    break;
                case Keycode.ButtonL2: // L2
                    // Releasing L2 zeroes the left trigger even if an analog axis event had set a
                    // partial value.
                    this.gamePadState[player].Triggers.Left = 0;
                    break;

                case Keycode.ButtonR1: // R1
                    this.gamePadState[player].Buttons.RightShoulder = ButtonState.Released;
                    break;
                case Keycode.ButtonR2: // R2
                    this.gamePadState[player].Triggers.Right = 0;
                    break;

                case Keycode.ButtonThumbl: // LS
                    this.gamePadState[player].Buttons.LeftStick = ButtonState.Released;
                    break;
                case Keycode.ButtonThumbr: // RS
                    this.gamePadState[player].Buttons.RightStick = ButtonState.Released;
                    break;
                    
                case Keycode.DpadUp: // DpadUp
                    this.gamePadState[player].DPad.Up = ButtonState.Released;

                    break;
                case Keycode.DpadDown: // DpadDown
                    this.gamePadState[player].DPad.Down = ButtonState.Released;
                    break;
                    
                case Keycode.DpadLeft: // DpadLeft
                    this.gamePadState[player].DPad.Left = ButtonState.Released;

                    break;
                case Keycode.DpadRight: // DpadRight
                    this.gamePadState[player].DPad.Right = ButtonState.Released;

                    break;

                case Keycode.ButtonC: 
                    break;
                case Keycode.ButtonZ: 
                    break;
            }

            // As in OnOUYAKeyDown, every key from a device with a player number counts as handled.
            return true;
        }

        /// <summary>
        /// Joystick events update one player's sticks and triggers, while mouse events update the
        /// pointer position.
        /// </summary>
        public bool OnOUYAGenericMotionEvent(MotionEvent e) 
        { 
            // Events from any other source change nothing, yet they are still reported as handled.
            if (e.Source == Android.Views.InputSourceType.Joystick)
            {
                int player = OuyaController.GetPlayerNumByDeviceId(e.DeviceId);
                if (player < 0)
                {
                    return false;
                }

                this.gamePadState[player].ThumbSticks.Left.X = e.GetAxisValue(Axis.X);
                // Android's Y axis grows downward, so the value is negated to make up positive; a
                // stick pushed fully up reads -1 from Android and is stored as 1.
                this.gamePadState[player].ThumbSticks.Left.Y = -e.GetAxisValue(Axis.Y);

                // The Z and Rz axes are read as the right stick's horizontal and vertical values,
                // and Rz is negated for the same reason as Y.
                this.gamePadState[player].ThumbSticks.Right.X = e.GetAxisValue(Axis.Z);
                this.gamePadState[player].ThumbSticks.Right.Y = -e.GetAxisValue(Axis.Rz);

                // Analog trigger axes overwrite any 0 or 1 that the L2 and R2 key handlers wrote.
                this.gamePadState[player].Triggers.Left = e.GetAxisValue(Axis.Ltrigger);
                this.gamePadState[player].Triggers.Right = e.GetAxisValue(Axis.Rtrigger);
            }
            else if (e.Source == Android.Views.InputSourceType.Mouse)
            {
                // The cast truncates fractional coordinates toward zero, so 12.7 becomes 12.
                this.mouseState.X = (int)e.GetX();
                this.mouseState.Y = (int)e.GetY();
            }

            return true;
        }

        /// <summary>
        /// Mouse clicks arrive as touch events; Down presses the left button, Up releases it, and
        /// any other action only moves the pointer.
        /// </summary>
        public bool OnOUYATouchEvent(MotionEvent e)
        {
            if (e.Source == Android.Views.InputSourceType.Mouse)
            {
                if (e.Action == MotionEventActions.Down)
                {
                    this.mouseState.LeftButton = ButtonState.Pressed;
                }
                else if (e.Action == MotionEventActions.Up)
                {
                    this.mouseState.LeftButton = ButtonState.Released;
                }

                // The position is updated for every mouse-sourced action, including Down and Up,
                // so a click also records where it happened.
                this.mouseState.X = (int)e.GetX();
                this.mouseState.Y = (int)e.GetY();
            }

            // Events that are not mouse-sourced leave the state unchanged but are still reported
            // as handled.
            return true;
        }
    }
}
