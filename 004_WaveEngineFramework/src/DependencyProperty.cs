using System;

namespace WaveEngine.Framework
{
    /// <summary>
    /// Identifies a property that can be set from outside its owner, as animations and layout
    /// panels do.
    /// </summary>
    public sealed class DependencyProperty
    {
        /// <summary>
        /// The metadata, whose callback applies a value.
        /// </summary>
        private PropertyMetadata metadata;

        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyProperty"/> class.
        /// </summary>
        /// <param name="ownerType">The type that owns the property.</param>
        /// <param name="metadata">The metadata.</param>
        private DependencyProperty(Type ownerType, PropertyMetadata metadata)
        {
            this.OwnerType = ownerType;
            this.metadata = metadata;
        }

        /// <summary>
        /// Gets the type that owns the property.
        /// </summary>
        public Type OwnerType { get; private set; }

        /// <summary>
        /// Registers a property.
        /// </summary>
        /// <param name="ownerType">The type that owns the property.</param>
        /// <param name="metadata">The metadata, whose callback applies a value to an owner.</param>
        /// <returns>The property identifier.</returns>
        public static DependencyProperty Register(Type ownerType, PropertyMetadata metadata)
        {
            return new DependencyProperty(ownerType, metadata);
        }

        /// <summary>
        /// Sets the property on an owner.
        /// </summary>
        /// <param name="owner">An instance of the owner type.</param>
        /// <param name="value">The value.</param>
        public void SetValue(object owner, object value)
        {
            this.metadata.Callback(owner, value);
        }
    }
}
