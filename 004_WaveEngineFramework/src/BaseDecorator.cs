namespace WaveEngine.Framework
{
    /// <summary>
    /// Base of the classes that build and wrap one entity.
    /// </summary>
    public abstract class BaseDecorator
    {
        /// <summary>
        /// The decorated entity, built by the subclass.
        /// </summary>
        protected Entity entity;

        /// <summary>
        /// Gets the decorated entity.
        /// </summary>
        public Entity Entity
        {
            get { return this.entity; }
        }

        /// <summary>
        /// Gets the entity's name.
        /// </summary>
        public string Name
        {
            get { return this.entity.Name; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the entity is visible.
        /// </summary>
        public bool IsVisible
        {
            get { return this.entity.IsVisible; }
            set { this.entity.IsVisible = value; }
        }
    }
}
