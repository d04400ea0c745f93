using System;
using WaveEngine.Framework;
using WaveEngine.Framework.Animation;

namespace WaveEngine.Components.Animation
{
    /// <summary>
    /// Plays the named clips of an animation asset, once or looping.
    /// </summary>
    public class Animation3D : Behavior
    {
        /// <summary>
        /// Number of instances created, used for names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The animation asset path.
        /// </summary>
        private string animationPath;

        /// <summary>
        /// The loaded clips.
        /// </summary>
        private AnimationData data;

        /// <summary>
        /// The length of the clip playing.
        /// </summary>
        private TimeSpan length;

        /// <summary>
        /// Whether the clip playing loops.
        /// </summary>
        private bool loop;

        /// <summary>
        /// The time into the clip.
        /// </summary>
        private TimeSpan time;

        /// <summary>
        /// Initializes a new instance of the <see cref="Animation3D"/> class.
        /// </summary>
        /// <param name="animationPath">The animation asset path.</param>
        public Animation3D(string animationPath)
            : base("Animation3D" + instances++)
        {
            this.animationPath = animationPath;
        }

        /// <summary>
        /// Gets whether a clip is playing.
        /// </summary>
        public AnimationState State { get; private set; }

        /// <summary>
        /// Plays a clip from its start.
        /// </summary>
        /// <param name="name">The clip name.</param>
        /// <param name="loop">Whether it starts again at its end.</param>
        public void PlayAnimation(string name, bool loop)
        {
            this.length = this.data.Clips[name];
            this.loop = loop;
            this.time = TimeSpan.Zero;
            this.State = AnimationState.Playing;
        }

        /// <summary>
        /// Stops the clip playing.
        /// </summary>
        public void StopAnimation()
        {
            this.State = AnimationState.Stopped;
        }

        /// <summary>
        /// Loads the clips.
        /// </summary>
        protected override void Initialize()
        {
            this.data = this.Assets.LoadAsset<AnimationData>(this.animationPath);
        }

        /// <summary>
        /// Advances the clip; at its end it loops or stops.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        protected override void Update(TimeSpan gameTime)
        {
            if (this.State == AnimationState.Playing)
            {
                this.time += gameTime;
                if (this.time >= this.length)
                {
                    this.time = this.loop && this.length > TimeSpan.Zero ? TimeSpan.FromTicks(this.time.Ticks % this.length.Ticks) : this.length;
                    this.State = this.loop ? AnimationState.Playing : AnimationState.Stopped;
                }
            }
        }
    }
}
