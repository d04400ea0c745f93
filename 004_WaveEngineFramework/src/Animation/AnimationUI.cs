using System;
using System.Collections.Generic;

namespace WaveEngine.Framework.Animation
{
    /// <summary>
    /// Plays animations on dependency properties of its entity's components, several at once,
    /// one per property.
    /// </summary>
    public class AnimationUI : Behavior
    {
        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The animations playing, with the time since each started.
        /// </summary>
        private Dictionary<DependencyProperty, KeyValuePair<SingleAnimation, TimeSpan>> playing;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationUI"/> class.
        /// </summary>
        public AnimationUI()
            : base("AnimationUI" + instances++)
        {
            this.playing = new Dictionary<DependencyProperty, KeyValuePair<SingleAnimation, TimeSpan>>();
        }

        /// <summary>
        /// Gets whether an animation is playing.
        /// </summary>
        public AnimationState State
        {
            get { return this.playing.Count > 0 ? AnimationState.Playing : AnimationState.Stopped; }
        }

        /// <summary>
        /// Starts an animation of a property, replacing the one that played on it.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="animation">The animation.</param>
        public void BeginAnimation(DependencyProperty property, SingleAnimation animation)
        {
            this.playing[property] = new KeyValuePair<SingleAnimation, TimeSpan>(animation, TimeSpan.Zero);
        }

        /// <summary>
        /// Advances the animations, sets their properties and raises Completed for those that
        /// reach their end.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            foreach (var pair in new List<KeyValuePair<DependencyProperty, KeyValuePair<SingleAnimation, TimeSpan>>>(this.playing))
            {
                SingleAnimation animation = pair.Value.Key;
                TimeSpan time = pair.Value.Value + gameTime;
                pair.Key.SetValue(this.Owner.FindComponent(pair.Key.OwnerType, false), animation.GetValue(time));
                if (time < animation.Duration.TimeSpan)
                {
                    this.playing[pair.Key] = new KeyValuePair<SingleAnimation, TimeSpan>(animation, time);
                }
                else
                {
                    this.playing.Remove(pair.Key);
                    animation.OnCompleted();
                }
            }
        }
    }
}
