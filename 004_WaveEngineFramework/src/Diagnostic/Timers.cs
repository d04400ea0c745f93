using System;
using System.Collections.Generic;
using System.Diagnostics;
using WaveEngine.Common.Graphics;
using WaveEngine.Common.Math;
using WaveEngine.Common.System;
using WaveEngine.Framework.Graphics;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework.Diagnostic
{
    /// <summary>
    /// Gizmo used to draw a set of timers information.
    /// </summary>
    public sealed class Timers : DiagnosticComponent
    {
        /// <summary>
        /// Specify the time count to average.
        /// </summary>
        private static readonly int AverageCount = 100;

        /// <summary>
        /// Measures the elapsed time stored.
        /// </summary>
        private static Dictionary<string, IStopwatch> timers = new Dictionary<string, IStopwatch>();

        /// <summary>
        /// The timers averages
        /// </summary>
        private static Dictionary<string, Queue<double>> timerAverages = new Dictionary<string, Queue<double>>();

        /// <summary>
        /// Initializes a new instance of the Timers class.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        internal Timers(GraphicsDevice graphics)
            : base(graphics)
        {
        }

        /// <summary>
        /// Draw the gizmo.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        /// <param name="gameTime">The time elapsed from last frame.</param>
        public override void Draw(SpriteBatch spriteBatch, TimeSpan gameTime)
        {
            base.Draw(spriteBatch, gameTime);

            // Without a Platform service no screen width is known, so nothing is drawn this frame.
            Platform platform = WaveServices.GetService<Platform>();
            if (platform == null)
            {
                return;
            }

            // Right-aligns the panel with a 10 pixel margin. For example, a 1280 wide screen and a
            // size.X of 200 give X = 1070.
            this.position.X = platform.ScreenWidth - (this.size.X + 10);
            // The text is rebuilt from scratch every frame.
            this.text = string.Empty;

            lock (timers)
            {
                foreach (string key in Timers.timers.Keys)
                {
                    // A timer with no samples shows its last elapsed value. This covers every
                    // timer started with BeginTimer.
                    double result = Timers.timers[key].ElapsedMilliseconds;
                    if (Timers.timerAverages.ContainsKey(key)
                        && Timers.timerAverages[key].Count > 0)
                    {
                        // Averages up to AverageCount samples. For example, samples 2, 4 and 6
                        // show as 4.000 ms.
                        double averageTime = 0;
                        foreach (double time in Timers.timerAverages[key])
                        {
                            averageTime += time;
                        }

                        averageTime /= Timers.timerAverages[key].Count;
                        result = averageTime;
                    }

                    this.text += string.Format("{0}: {1} ms\n", key, result.ToString("0.000"));
                }
            }

            spriteBatch.DrawString(this.font, this.text, this.position, Color.White, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Start to measure the work of an specified timer.
        /// </summary>
        /// <param name="name">Name whitch identify the timer.</param>
        [Conditional("PROFILE")]
        public static void BeginTimer(string name)
        {
            // Calls to this method are kept only in builds that define PROFILE; otherwise nothing
            // is measured.
            Platform platform = WaveServices.GetService<Platform>();
            if (platform == null)
            {
                return;
            }

            // The first call creates a running stopwatch. Later calls restart it, so only the
            // latest Begin/End span is kept.
            if (!Timers.timers.ContainsKey(name))
            {
                Timers.timers.Add(name, platform.StartStopwatch());
            }
            else
            {
                Timers.timers[name].Reset();
                Timers.timers[name].Start();
            }
        }

        /// <summary>
        /// Start to measure the work of an specified timer.
        /// </summary>
        /// <param name="name">Name whitch identify the timer.</param>
        [Conditional("PROFILE")]
        public static void BeginAveragedTimer(string name)
        {
            Platform platform = WaveServices.GetService<Platform>();
            if (platform == null)
            {
                return;
            }

            // Only a name first seen here gets a sample queue. A later BeginTimer on the same name
            // just restarts the stopwatch.
            if (!Timers.timers.ContainsKey(name))
            {
                Timers.timers.Add(name, platform.StartStopwatch());
                Timers.timerAverages.Add(name, new Queue<double>());
            }
            else
            {
                Timers.timers[name].Reset();
                Timers.timers[name].Start();
            }
        }

        /// <summary>
        /// Stop to measure the work of an specified timer.
        /// </summary>
        /// <param name="name">Name whitch identify the timer.</param>
        [Conditional("PROFILE")]
        public static void EndTimer(string name)
        {
            // Ending a name that was never started is ignored.
            if (!Timers.timers.ContainsKey(name))
            {
                return;
            }

            Timers.timers[name].Stop();
        }

        /// <summary>
        /// Stop to measure the work of an specified timer.
        /// </summary>
        /// <param name="name">Name whitch identify the timer.</param>
        [Conditional("PROFILE")]
        public static void EndAveragedTimer(string name)
        {
            if (!Timers.timers.ContainsKey(name))
            {
                return;
            }

            IStopwatch stopWatch = Timers.timers[name];
            stopWatch.Stop();

            // Keeps at most AverageCount (100) samples. The 101st enqueue drops the oldest, so the
            // shown value is a moving average.
            Timers.timerAverages[name].Enqueue(stopWatch.ElapsedMilliseconds);
            if (timerAverages[name].Count > Timers.AverageCount)
            {
                Timers.timerAverages[name].Dequeue();
            }
        }

        /// <summary>
        /// Component Initialize
        /// </summary>
        internal override void Initialize()
        {
            // Only Y stays fixed at 10 pixels from the top; Draw recomputes X every frame.
            this.position = new Vector2(0, 10);

            base.Initialize();
        }
    }
}
