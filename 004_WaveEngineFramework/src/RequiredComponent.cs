namespace WaveEngine.Framework
{
    using System;

    /// <summary>
    /// Establish a required componet for a component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RequiredComponent : Attribute
    {
        /// <summary>
        /// It's exactly the component type or includes also derived component?
        /// </summary>
        internal bool IsExactType;

        /// <summary>
        /// Initializes a new instance of the <see cref="RequiredComponent"/> attribute.
        /// The component must be exactly the required type.
        /// </summary>
        public RequiredComponent()
            : this(true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequiredComponent"/> attribute.
        /// </summary>
        /// <param name="isExactType">Specifies if this type component must be exactly equal to required type.</param>
        public RequiredComponent(bool isExactType)
        {
            // True means the dependency must be exactly the declared type; false also accepts
            // derived types, as RigidBody3D does for Collider3D.
            this.IsExactType = isExactType;
        }
    }
}
