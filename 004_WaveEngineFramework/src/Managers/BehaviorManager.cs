using System;
using System.Collections.Generic;

namespace WaveEngine.Framework.Managers
{
    /// <summary>
    /// Updates the behaviors of a scene every frame, in the order they were registered.
    /// </summary>
    public class BehaviorManager : Common.Manager, IDisposable
    {
        /// <summary>
        /// The registered behaviors.
        /// </summary>
        private List<Behavior> behaviors;

        /// <summary>
        /// Index of the behavior being updated, kept in step with removals made during Update.
        /// </summary>
        private int current;

        /// <summary>
        /// Initializes a new instance of the <see cref="BehaviorManager"/> class.
        /// </summary>
        public BehaviorManager()
        {
            this.behaviors = new List<Behavior>();
        }

        /// <summary>
        /// Releases the behaviors.
        /// </summary>
        public void Dispose()
        {
            this.behaviors.Clear();
        }

        /// <summary>
        /// Registers a behavior.
        /// </summary>
        /// <param name="behavior">The behavior.</param>
        internal void Add(Behavior behavior)
        {
            this.behaviors.Add(behavior);
        }

        /// <summary>
        /// Unregisters a behavior.
        /// </summary>
        /// <param name="behavior">The behavior.</param>
        internal void Remove(Behavior behavior)
        {
            int index = this.behaviors.IndexOf(behavior);
            if (index >= 0)
            {
                this.behaviors.RemoveAt(index);
                if (index <= this.current)
                {
                    this.current--;
                }
            }
        }

        /// <summary>
        /// Updates every behavior; behaviors added meanwhile are updated in the same frame.
        /// </summary>
        /// <param name="gameTime">The scene time.</param>
        internal void Update(TimeSpan gameTime)
        {
            for (this.current = 0; this.current < this.behaviors.Count; this.current++)
            {
                this.behaviors[this.current].BaseUpdate(gameTime);
            }
        }

        /// <summary>
        /// Nothing to initialize.
        /// </summary>
        protected override void Initialize()
        {
        }
    }
}
