using System;

namespace WaveEngine.Framework.Animation
{
    /// <summary>
    /// An animation of a float from one value to another over a duration, played by
    /// <see cref="AnimationUI"/>.
    /// </summary>
    public class SingleAnimation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleAnimation"/> class.
        /// </summary>
        /// <param name="from">The start value.</param>
        /// <param name="to">The end value.</param>
        /// <param name="duration">The duration.</param>
        public SingleAnimation(float from, float to, Duration duration)
            : this(from, to, duration, EasingFunctions.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleAnimation"/> class.
        /// </summary>
        /// <param name="from">The start value.</param>
        /// <param name="to">The end value.</param>
        /// <param name="duration">The duration.</param>
        /// <param name="easing">The easing.</param>
        public SingleAnimation(float from, float to, Duration duration, EasingFunctions easing)
        {
            this.From = from;
            this.To = to;
            this.Duration = duration;
            this.Easing = easing;
        }

        /// <summary>
        /// Raised each time the animation reaches its end value.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Gets the start value.
        /// </summary>
        internal float From { get; private set; }

        /// <summary>
        /// Gets the end value.
        /// </summary>
        internal float To { get; private set; }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        internal Duration Duration { get; private set; }

        /// <summary>
        /// Gets the easing.
        /// </summary>
        internal EasingFunctions Easing { get; private set; }

        /// <summary>
        /// Gets the value at a time since the start.
        /// </summary>
        /// <param name="time">The time since the start.</param>
        /// <returns>The value.</returns>
        internal float GetValue(TimeSpan time)
        {
            double total = this.Duration.TimeSpan.TotalSeconds;
            float t = total <= 0 ? 1 : (float)Math.Min(time.TotalSeconds / total, 1);
            switch (this.Easing)
            {
                case EasingFunctions.Bounce:
                    t = 1 - BounceOut(1 - t);
                    break;
                case EasingFunctions.BounceOut:
                    t = BounceOut(t);
                    break;
            }

            return this.From + ((this.To - this.From) * t);
        }

        /// <summary>
        /// Raises <see cref="Completed"/>.
        /// </summary>
        internal void OnCompleted()
        {
            if (this.Completed != null)
            {
                this.Completed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The bounce easing: falls onto 1 and bounces three times, lower each time.
        /// </summary>
        /// <param name="t">The progress, from 0 to 1.</param>
        /// <returns>The eased progress.</returns>
        private static float BounceOut(float t)
        {
            if (t < 1 / 2.75f)
            {
                return 7.5625f * t * t;
            }
            else if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return (7.5625f * t * t) + 0.75f;
            }
            else if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return (7.5625f * t * t) + 0.9375f;
            }

            t -= 2.625f / 2.75f;
            return (7.5625f * t * t) + 0.984375f;
        }
    }
}
