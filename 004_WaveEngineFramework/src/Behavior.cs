using System;

namespace WaveEngine.Framework
{
    /// <summary>
    /// A component updated every frame while its entity is active.
    /// </summary>
    public abstract class Behavior : Component
    {
        /// <summary>
        /// Number of behaviors created, used for default names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// Initializes a new instance of the <see cref="Behavior"/> class.
        /// </summary>
        protected Behavior()
            : this("Behavior" + instances)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Behavior"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected Behavior(string name)
            : this(name, FamilyType.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Behavior"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="family">The family: physics behaviors are updated by the physics manager.</param>
        protected Behavior(string name, FamilyType family)
            : base(name)
        {
            instances++;
            this.Family = family;
        }

        /// <summary>
        /// Gets the family of this behavior.
        /// </summary>
        internal FamilyType Family { get; private set; }

        /// <summary>
        /// Updates the behavior if its entity is active.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        internal void BaseUpdate(TimeSpan gameTime)
        {
            if (this.Owner.IsActive)
            {
                this.Update(gameTime);
            }
        }

        /// <summary>
        /// Called when the entity is activated or deactivated.
        /// </summary>
        /// <param name="active">Whether the entity is active.</param>
        internal virtual void ActiveNotification(bool active)
        {
        }

        /// <summary>
        /// Updates the behavior.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        protected abstract void Update(TimeSpan gameTime);
    }
}
