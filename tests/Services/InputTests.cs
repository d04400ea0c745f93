/*
 * Feeds the engine's Android adapter raw key, motion and touch events through a launched
 * application, then checks what the Input service and the TouchPanel report. The adapter folds
 * events into device states only when a frame runs. Each test therefore calls Frames before it
 * reads anything back.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Tests.Framework;
using WaveEngine.Common.Input;
using WaveEngine.Common.Math;
using WaveEngine.Framework.Services;
using Xunit;

namespace Tests.Services
{
    public class InputTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test launches and drives its own
        /// application.
        /// </summary>
        private EngineApplication application = EngineApplication.Launch();

        [Fact]
        public void EachDeviceReachesTheInputServiceAsTheAdapterReportsIt()
        {
            // The joystick move carries only the left stick's X axis, and the mouse down carries X
            // and Y. Each event source ends up in a different device state.
            var stick = new MotionEvent(0, InputSourceType.Joystick, MotionEventActions.Move);
            stick.SetAxisValue(Axis.X, -0.5f);
            var click = new MotionEvent(0, InputSourceType.Mouse, MotionEventActions.Down);
            click.SetAxisValue(Axis.X, 30);
            click.SetAxisValue(Axis.Y, 40);

            this.application.OnKeyDown(Keycode.ButtonA, new KeyEvent(0));
            this.application.OnGenericMotionEvent(stick);
            this.application.OnTouchEvent(click);
            // Without this frame none of the three events above would yet show in GamePadState or
            // MouseState.
            this.application.Frames(1);
            Input input = WaveServices.Input;

            Assert.Equal((ButtonState.Pressed, -0.5f), (input.GamePadState.Buttons.A, input.GamePadState.ThumbSticks.Left.X));
            Assert.Equal((30, 40, ButtonState.Pressed), (input.MouseState.X, input.MouseState.Y, input.MouseState.LeftButton));
            // On this adapter the display is connected and landscape, while keyboard,
            // accelerometer and compass all report not connected.
            Assert.Equal((true, DisplayOrientation.Landscape), (input.DisplayOrientationState.IsConnected, input.DisplayOrientationState.Orientation));
            Assert.Equal((false, false, false), (input.KeyboardState.IsConnected, input.AccelerometerState.IsConnected, input.CompassState.IsConnected));
        }

        [Fact]
        public void ATouchGoesToTheHighestOrderedTouchableUnderItAndStaysWithIt()
        {
            // The low square spans 0..100 and the high one 50..150 in both axes. A point between
            // 50 and 100 falls in both and goes to the higher TouchOrder.
            var low = new Touchable(0, Vector2.Zero);
            var high = new Touchable(1, new Vector2(50, 50));
            TouchPanel panel = WaveServices.GetService<TouchPanel>();
            panel.Subscribe(low);
            panel.Subscribe(high);

            // The point (60,60) lies in both squares, so high gets it as new. Moving to (10,10)
            // leaves high's area, yet high keeps the touch without isNew. Lifting ends it, and a
            // fresh touch at (10,10), inside only low, goes to low as new.
            this.Touch(new Vector2(60, 60));
            this.Touch(new Vector2(10, 10));
            this.Touch();
            this.Touch(new Vector2(10, 10));

            Assert.Equal(new[] { "new 60,60", "10,10" }, high.Log);
            Assert.Equal(new[] { "new 10,10" }, low.Log);
            Assert.Throws<ArgumentNullException>(() => panel.Subscribe(null));
        }

        /// <summary>Puts a finger down or moves it (lifted: no position), then runs a frame.</summary>
        private void Touch(params Vector2[] finger)
        {
            // With an empty array no finger is down, which is how the lift in Touch() ends a
            // touch.
            EngineApplication.SetTouches(Array.ConvertAll(finger, p => new TouchLocation { Position = p }));
            this.application.Frames(1);
        }

        /// <summary>A 100x100 square that logs the touches it is handed.</summary>
        private class Touchable : ITouchable
        {
            /// <summary>
            /// Contains accepts points from this corner up to 100 exclusive in each axis.
            /// </summary>
            private Vector2 corner;

            public Touchable(int order, Vector2 corner)
            {
                this.TouchOrder = order;
                this.corner = corner;
            }

            public event EventHandler TouchOrderChanged;

            public int TouchOrder { get; private set; }

            public bool IsActive
            {
                get { return true; }
            }

            public List<string> Log { get; } = new List<string>();

            public bool Contains(Vector2 point)
            {
                Vector2 offset = point - this.corner;
                return offset.X >= 0 && offset.X < 100 && offset.Y >= 0 && offset.Y < 100;
            }

            public void AddTouch(TouchLocation touch, bool isNew)
            {
                // The "new " prefix appears only when the panel marks the touch as new, which is
                // what the logs in the test compare.
                this.Log.Add((isNew ? "new " : string.Empty) + touch.Position.X + "," + touch.Position.Y);
            }
        }
    }
}
