/*
 * Steps the volume fades that MusicPlayer uses for Play and Stop. MusicPlayer calls BaseUpdate
 * each frame with the frame time, then calls IsCompleted, and drops the transition once it returns
 * true. Each subclass turns the time left into a progress clamped to 0..1 and lerps the player's
 * volume between zero and the volume captured at construction. The subclass runs its action at
 * construction, at the halfway point or on completion.
 */
using System;
using WaveEngine.Common.Helpers;
using WaveEngine.Common.Math;

namespace WaveEngine.Framework.Services
{
    internal abstract class MusicTransition
    {
        protected MusicPlayer musicPlayer;
        protected TimeSpan remainingTime;
        protected TimeSpan totalTime;
        /// <summary>
        /// The player's volume when the transition was created, before any action ran; each fade
        /// goes to or from this level.
        /// </summary>
        protected float volume;

        protected abstract void Update(TimeSpan elapsedTime);

        protected MusicTransition(MusicPlayer musicPlayer, TimeSpan transitionLength)
        {
            if (musicPlayer == null)
            {
                throw new ArgumentNullException("musicPlayer");
            }

            if (transitionLength.TotalMilliseconds <= 0)
            {
                throw new ArgumentException(string.Format("transitionLength needs to have a positive duration (\"{0}\")", transitionLength.TotalMilliseconds));
            }

            this.volume = musicPlayer.Volume;
            this.remainingTime = this.totalTime = transitionLength;
            this.musicPlayer = musicPlayer;
        }

        /// <summary>
        /// Time is subtracted before Update runs, so Update sees the time left after this frame; it
        /// can go negative, and the clamps then give full progress.
        /// </summary>
        internal void BaseUpdate(TimeSpan elapsedTime)
        {
            this.remainingTime = this.remainingTime.Subtract(elapsedTime);
            this.Update(elapsedTime);
        }

        protected internal virtual bool IsCompleted()
        {
            return this.remainingTime <= TimeSpan.Zero;
        }
    }

    internal class MusicTransitionFadeIn : MusicTransition
    {
        internal MusicTransitionFadeIn(MusicPlayer musicPlayer, TimeSpan transitionLength, Action action)
            : base(musicPlayer, transitionLength)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // The action runs after the base constructor captured the volume, so although it sets
            // the volume to zero, the fade climbs back to the earlier level.
            action();
        }

        protected override void Update(TimeSpan elapsedTime)
        {
            // With a 2 s fade and 0.5 s left, progress is 1 - 0.5/2 = 0.75, so the volume is three
            // quarters of the captured level.
            float progressAsFloat = 1f - (float)(this.remainingTime.TotalMilliseconds / this.totalTime.TotalMilliseconds);
            this.musicPlayer.Volume = MathHelper.Lerp(0.0f, this.volume, MathHelper.Clamp(progressAsFloat, 0.0f, 1.0f));
        }
    }

    internal class MusicTransitionFadeOut : MusicTransition
    {
        private readonly Action action;

        internal MusicTransitionFadeOut(MusicPlayer musicPlayer, TimeSpan transitionLength, Action action)
            : base(musicPlayer, transitionLength)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            this.action = action;
        }

        /// <summary>
        /// The action runs inside this check, so each call made after the time runs out invokes it;
        /// MusicPlayer drops the transition on the first true.
        /// </summary>
        protected internal override bool IsCompleted()
        {
            bool completed = this.remainingTime <= TimeSpan.Zero;
            if (completed)
            {
                this.action();
            }

            return completed;
        }

        protected override void Update(TimeSpan elapsedTime)
        {
            float progressAsFloat = 1f - (float)(this.remainingTime.TotalMilliseconds / this.totalTime.TotalMilliseconds);
            // This interpolates from the captured volume, so the fade is linear over its length.
            this.musicPlayer.Volume = MathHelper.Lerp(this.volume, 0.0f, MathHelper.Clamp(progressAsFloat, 0.0f, 1.0f));
        }
    }

    internal class MusicTransitionFadeOutIn : MusicTransition
    {
        private readonly Action action;

        private TimeSpan halfTime;

        private bool hasReachedHalfLength;

        public MusicTransitionFadeOutIn(MusicPlayer musicPlayer, TimeSpan halfTransitionLength, Action action)
            : base(musicPlayer, halfTransitionLength)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            if (halfTransitionLength.TotalMilliseconds <= 0)
            {
                throw new ArgumentException(string.Format("halfTransitionLength needs to have a positive duration (\"{0}\")", halfTransitionLength.Milliseconds));
            }

            this.action = action;
            // The base set the length to the half length, and it is doubled here, so a 1 s
            // transition time from MusicPlayer gives a 2 s fade.
            this.remainingTime = this.totalTime = TimeSpanExtended.Multiply(halfTransitionLength, 2);

            this.halfTime = halfTransitionLength;
            this.hasReachedHalfLength = false;
        }

        protected override void Update(TimeSpan elapsedTime)
        {
            if (this.remainingTime >= this.halfTime)
            {
                // First half, as remaining falls from 2h to h: with h = 1 s and 1.5 s left,
                // progress is 1 - 0.5/1 = 0.5, halving the volume. At exactly h the volume is
                // zero.
                float progressAsFloat = 1f - (float)((this.remainingTime.TotalMilliseconds - this.halfTime.TotalMilliseconds) / (this.totalTime.TotalMilliseconds - this.halfTime.TotalMilliseconds));
                this.musicPlayer.Volume = MathHelper.Lerp(this.volume, 0.0f, MathHelper.Clamp(progressAsFloat, 0.0f, 1.0f));
            }
            else
            {
                // The flag makes the action, which starts the new song at volume zero, run only
                // once, even when one long frame skips past the end.
                if (!this.hasReachedHalfLength)
                {
                    this.hasReachedHalfLength = true;
                    this.action();
                }

                // Second half: with h = 1 s and 0.25 s left, progress is 0.75, so the volume is
                // three quarters of the captured level.
                float progressAsFloat = 1f - (float)(this.remainingTime.TotalMilliseconds / this.halfTime.TotalMilliseconds);
                this.musicPlayer.Volume = MathHelper.Lerp(0.0f, this.volume, MathHelper.Clamp(progressAsFloat, 0.0f, 1.0f));
            }
        }
    }
}
