// Stands in for the Android/OUYA device and its OS running the game: it starts the game's activity in
// the app's context (its assets are the game's folder, which holds Content/), refreshes the activity's
// GL view 60 times a second of game time, and delivers to the activity, at the frames its arguments
// name, the OUYA pad's keys and stick and the touchpad's touches. Once a second of game time, and at
// the end, it prints what it saw: frames presented, draw calls, sounds and music started, files
// written to the app's storage.
//
//   --frames N       frames to run (default 600)
//   --press F:KEY    pad key KEY (A, X, Y, B, Up, Down, Left, Right, ...) pressed before frame F, released 6 frames later
//   --stick F:X,Y    left stick held at X,Y (axis values -1 to 1, Y down) from frame F on
//   --touch F:X,Y    a tap at pixel X,Y: down before frame F, up before the next
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Media;
using Android.Views;
using OpenTK.Graphics.ES20;
using OpenTK.Platform.Android;
using WaveEngineOUYA;

namespace AndroidLauncher
{
    /// <summary>The device: starts the game's activity, runs its frames and delivers the input.</summary>
    public static class Program
    {
        /// <summary>Runs the game as the arguments say.</summary>
        public static void Main(string[] args)
        {
            int frames = 600;
            var input = new List<Tuple<int, Action<MainActivity>>>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string[] value = args[i + 1].Split(':');
                int frame = int.Parse(value[0]);
                float[] xy = value.Length > 1 && value[1].Contains(",") ? value[1].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray() : null;
                switch (args[i])
                {
                    case "--frames":
                        frames = frame;
                        break;
                    case "--press":
                        Keycode key;
                        if (!Enum.TryParse("Button" + value[1], out key))
                        {
                            key = Enum.Parse<Keycode>("Dpad" + value[1]);
                        }

                        input.Add(Tuple.Create(frame, (Action<MainActivity>)(a => a.OnKeyDown(key, new KeyEvent(0)))));
                        input.Add(Tuple.Create(frame + 6, (Action<MainActivity>)(a => a.OnKeyUp(key, new KeyEvent(0)))));
                        break;
                    case "--stick":
                        input.Add(Tuple.Create(frame, (Action<MainActivity>)(a => a.OnGenericMotionEvent(Motion(InputSourceType.Joystick, MotionEventActions.Move, xy)))));
                        break;
                    case "--touch":
                        input.Add(Tuple.Create(frame, (Action<MainActivity>)(a => a.OnTouchEvent(Motion(InputSourceType.Mouse, MotionEventActions.Down, xy)))));
                        input.Add(Tuple.Create(frame + 1, (Action<MainActivity>)(a => a.OnTouchEvent(Motion(InputSourceType.Mouse, MotionEventActions.Up, xy)))));
                        break;
                    default:
                        throw new ArgumentException("Unknown argument " + args[i]);
                }
            }

            // The app's storage is its files folder, which holds the isolated store the adapter writes to.
            DateTime launched = DateTime.UtcNow;
            var activity = new MainActivity();
            activity.Launch(new Context("com.savetheprincess.ouya", Path.GetDirectoryName(typeof(MainActivity).Assembly.Location)));
            var view = (AndroidGameView)activity.ContentView;

            for (int frame = 0; frame < frames && !activity.IsFinishing; frame++)
            {
                foreach (var e in input.Where(e => e.Item1 == frame))
                {
                    e.Item2(activity);
                }

                view.Frame(1 / 60.0);
                if ((frame + 1) % 60 == 0 || frame + 1 == frames || activity.IsFinishing)
                {
                    int written = Directory.EnumerateFiles(activity.FilesDir.Path, "*", SearchOption.AllDirectories).Count(f => File.GetLastWriteTimeUtc(f) >= launched);
                    Console.WriteLine(
                        "{0,6:0.00} s: frames {1}, draw calls {2}, sounds started {3}, music started {4}, files written {5}",
                        (frame + 1) / 60.0,
                        view.FramesPresented,
                        GL.DrawCalls,
                        SoundPool.Plays,
                        MediaPlayer.Starts,
                        written);
                }
            }
        }

        private static MotionEvent Motion(InputSourceType source, MotionEventActions action, float[] xy)
        {
            var e = new MotionEvent(0, source, action);
            e.SetAxisValue(Axis.X, xy[0]);
            e.SetAxisValue(Axis.Y, xy[1]);
            return e;
        }
    }
}
