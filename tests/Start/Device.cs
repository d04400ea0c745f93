using System;
using System.Linq;
using Android.Content;
using Android.Media;
using Android.Views;
using OpenTK.Graphics.ES20;
using OpenTK.Platform.Android;
using SaveThePrincessProject.Managers;
using SaveThePrincessProject.Players;
using SaveThePrincessProject.Scenes;
using WaveEngine.Components.Graphics2D;
using WaveEngine.Framework.Services;
using WaveEngineOUYA;
using Xunit;

namespace Tests.Start
{
    /// <summary>
    /// The device's part in these tests, as the launcher plays it: the game's activity started with
    /// the game's folder as its assets, frames of 1/60 s, pad keys and stick delivered to the activity
    /// as the OS does, and what the device counted since the launch.
    /// </summary>
    public class Device
    {
        private MainActivity activity = new MainActivity();
        private int draws, sounds, music;

        /// <summary>Launches the game; unless <paramref name="keepProgress"/>, as a fresh install: no saved progress.</summary>
        public static Device Launch(bool keepProgress = false)
        {
            var device = new Device { draws = GL.DrawCalls, sounds = SoundPool.Plays, music = MediaPlayer.Starts };
            device.activity.Launch(new Context("com.tests.start", AppContext.BaseDirectory));
            if (!keepProgress)
            {
                ForgetProgress();
            }

            return device;
        }

        /// <summary>Deletes the saved progress of the game launched last, and its progress in memory.</summary>
        public static void ForgetProgress()
        {
            if (WaveServices.Storage.ExistsStorageFile("game.model"))
            {
                WaveServices.Storage.DeleteStorageFile("game.model");
            }

            GameModel.Instance.Restore();
        }

        public SantaClausJumpScene Scene => WaveServices.ScreenLayers.FindScene<SantaClausJumpScene>();

        public BasePlayerBehavior Hero => this.Scene.hero.Entity.FindComponentOfType<BasePlayerBehavior>();

        public int Frames => ((AndroidGameView)this.activity.ContentView).FramesPresented;

        public int Draws => GL.DrawCalls - this.draws;

        public int Sounds => SoundPool.Plays - this.sounds;

        public int Music => MediaPlayer.Starts - this.music;

        /// <summary>Gets the names of the atlas regions shown on screen.</summary>
        public string[] Shown => this.Scene.EntityManager.EntityGraph
            .Where(e => e.IsVisible && e.FindComponent<SpriteAtlas>() != null)
            .Select(e => e.FindComponent<SpriteAtlas>().TextureName).ToArray();

        public void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                ((AndroidGameView)this.activity.ContentView).Frame(1 / 60.0);
            }
        }

        /// <summary>Runs frames until the condition holds, at most <paramref name="max"/>; returns the frames run.</summary>
        public int RunUntil(Func<bool> condition, int max = 3000)
        {
            int frames = 0;
            while (!condition() && frames++ < max)
            {
                this.Run(1);
            }

            Assert.True(condition(), "not reached in " + max + " frames");
            return frames;
        }

        /// <summary>Presses a pad key for 6 frames.</summary>
        public void Press(Keycode key)
        {
            this.activity.OnKeyDown(key, new KeyEvent(0));
            this.Run(6);
            this.activity.OnKeyUp(key, new KeyEvent(0));
        }

        /// <summary>Holds the pad's left stick at <paramref name="x"/>.</summary>
        public void Stick(float x)
        {
            var e = new MotionEvent(0, InputSourceType.Joystick, MotionEventActions.Move);
            e.SetAxisValue(Axis.X, x);
            this.activity.OnGenericMotionEvent(e);
        }

        /// <summary>Taps the touchpad at a point.</summary>
        public void Touch(float x, float y)
        {
            foreach (var action in new[] { MotionEventActions.Down, MotionEventActions.Up })
            {
                var e = new MotionEvent(0, InputSourceType.Mouse, action);
                e.SetAxisValue(Axis.X, x);
                e.SetAxisValue(Axis.Y, y);
                this.activity.OnTouchEvent(e);
                this.Run(1);
            }
        }

        /// <summary>Starts a run from the title with pad A and waits for the countdown's Go.</summary>
        public Device Start()
        {
            this.Press(Keycode.ButtonA);
            this.RunUntil(() => !this.Scene.hero.locked);
            return this;
        }
    }
}
