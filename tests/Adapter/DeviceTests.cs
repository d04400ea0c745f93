using System;
using System.IO;
using System.Linq;
using Android.Media;
using Android.Views;
using OpenTK.Platform.Android;
using WaveEngine.Adapter.Media;
using WaveEngine.Common.Input;
using WaveEngine.Common.Media;
using Xunit;

namespace Tests.Adapter
{
    public class DeviceTests
    {
        private TestApplication application = TestApplication.Launch();

        [Fact]
        public void ViewFramesUpdateAndDrawTheGameAndExitEndsTheActivity()
        {
            var view = (AndroidGameView)this.application.ContentView;

            view.Frame(0.5);
            view.Frame(0.25);
            this.application.Exit();

            Assert.Equal(TimeSpan.FromSeconds(0.75), this.application.Updated);
            Assert.Equal(TimeSpan.FromSeconds(0.75), this.application.Drawn);
            Assert.True(this.application.IsFinishing);
        }

        [Fact]
        public void SoundLoadsFromWpkPastItsHeaderAndPlaysPausesAndStops()
        {
            // A .wpk sound is a 53-byte header, then a WAV file.
            byte[] wave = "RIFF\0\0\0\0WAVEfmt "u8.ToArray();
            File.WriteAllBytes(Path.Combine(this.application.AssetsFolder, "beep.wpk"), Enumerable.Repeat((byte)7, 53).Concat(wave).ToArray());
            var sounds = (SoundManager)this.application.Adapter.SoundManager;
            var sound = new SoundBase { Path = "beep.wpk" };
            int plays = SoundPool.Plays, playing = SoundPool.Playing;

            sounds.UploadSound(sound);
            SoundInstance instance = sounds.CreateInstance(sound);
            sounds.PlayInstance(instance);
            Assert.Equal(playing + 1, SoundPool.Playing);
            sounds.PauseInstance(instance);
            Assert.Equal(playing, SoundPool.Playing);
            sounds.PlayInstance(instance);
            sounds.StopInstance(instance);

            Assert.Equal(playing, SoundPool.Playing);
            Assert.Equal(2, SoundPool.Plays - plays);
        }

        [Fact]
        public void PadKeysAndStickMotionReachTheGamePadState()
        {
            var stick = new MotionEvent(1, InputSourceType.Joystick, MotionEventActions.Move);
            stick.SetAxisValue(Axis.X, 0.5f);
            stick.SetAxisValue(Axis.Y, -1);
            stick.SetAxisValue(Axis.Rtrigger, 0.25f);
            IInput input = this.application.Adapter.InputManager;

            this.application.OnKeyDown(Keycode.ButtonA, new KeyEvent(1));
            this.application.OnKeyDown(Keycode.DpadUp, new KeyEvent(1));
            this.application.OnKeyUp(Keycode.DpadUp, new KeyEvent(1));
            this.application.OnGenericMotionEvent(stick);
            var noPad = new MotionEvent(7, InputSourceType.Joystick, MotionEventActions.Move);
            Assert.Equal((false, false, false), (this.application.OnKeyDown(Keycode.ButtonB, new KeyEvent(7)), this.application.OnKeyUp(Keycode.ButtonB, new KeyEvent(7)), this.application.OnGenericMotionEvent(noPad)));
            GamePadState pad = input.GamePadGetState(PlayerIndex.Two);

            Assert.Equal(ButtonState.Pressed, pad.Buttons.A);
            Assert.Equal(ButtonState.Released, pad.DPad.Up);
            Assert.Equal(0.5f, pad.ThumbSticks.Left.X);
            Assert.Equal(1f, pad.ThumbSticks.Left.Y);
            Assert.Equal(0.25f, pad.Triggers.Right);
            Assert.Equal(ButtonState.Released, input.GamePadGetState(PlayerIndex.One).Buttons.A);
        }

        [Fact]
        public void FileRoundTripsThroughIsolatedStorage()
        {
            var io = this.application.Adapter.IOManager;
            string path = "adapter-" + Guid.NewGuid() + ".txt";

            using (var writer = new StreamWriter(io.CreateStorageFile(path)))
            {
                writer.Write("saved");
            }

            using (var reader = new StreamReader(io.OpenStorageFile(path, WaveEngine.Common.IO.FileMode.Open)))
            {
                Assert.Equal("saved", reader.ReadToEnd());
            }

            io.DeleteStorageFile(path);
            Assert.False(io.ExistsStorageFile(path));
            File.WriteAllText(Path.Combine(this.application.AssetsFolder, "bundled.txt"), "packed");
            Assert.Equal((true, false), (io.ExistsContentFile("bundled.txt"), io.ExistsContentFile(path)));
        }
    }
}
