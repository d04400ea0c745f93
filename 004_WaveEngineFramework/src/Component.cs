using System;
using System.Collections.Generic;
using System.Reflection;
using WaveEngine.Framework.Managers;
using WaveEngine.Framework.Services;

namespace WaveEngine.Framework
{
    /// <summary>
    /// A part of an entity: its data or logic. The entity resolves its required components and
    /// initializes it, dependencies first.
    /// </summary>
    public abstract class Component
    {
        /// <summary>
        /// Whether the component has been initialized.
        /// </summary>
        protected bool isInitialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="Component"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected Component(string name)
        {
            this.Name = name;
            this.Dependencies = new List<Component>();
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the entity that owns this component.
        /// </summary>
        public Entity Owner { get; internal set; }

        /// <summary>
        /// Gets the render manager of the owner's scene.
        /// </summary>
        protected RenderManager RenderManager
        {
            get { return this.Owner.Scene.RenderManager; }
        }

        /// <summary>
        /// Gets the entity manager of the owner's scene.
        /// </summary>
        protected EntityManager EntityManager
        {
            get { return this.Owner.Scene.EntityManager; }
        }

        /// <summary>
        /// Gets the assets container of the owner's scene.
        /// </summary>
        protected AssetsContainer Assets
        {
            get { return this.Owner.Scene.Assets; }
        }

        /// <summary>
        /// Gets the components that must be initialized before this one: the required components
        /// and any other added while resolving.
        /// </summary>
        protected List<Component> Dependencies { get; private set; }

        /// <summary>
        /// Initializes this component once, after its dependencies.
        /// </summary>
        internal void BaseInitialize()
        {
            if (this.isInitialized)
            {
                return;
            }

            // Set first, so a dependency cycle ends here instead of looping.
            this.isInitialized = true;
            foreach (Component dependency in this.Dependencies)
            {
                dependency.Owner.ResolveDependencies();
                dependency.BaseInitialize();
            }

            this.Initialize();
        }

        /// <summary>
        /// Initializes this component.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Fills the fields and properties marked with <see cref="RequiredComponent"/> with the
        /// owner's components.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">When the owner lacks one.</exception>
        protected internal virtual void ResolveDependencies()
        {
            this.Dependencies.Clear();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = this.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (MemberInfo member in type.GetMembers(flags))
                {
                    RequiredComponent required = member.GetCustomAttribute<RequiredComponent>();
                    if (required == null)
                    {
                        continue;
                    }

                    FieldInfo field = member as FieldInfo;
                    PropertyInfo property = member as PropertyInfo;
                    Type requiredType = field != null ? field.FieldType : property.PropertyType;
                    Component component = this.Owner.FindComponent(requiredType, required.IsExactType);
                    if (component == null)
                    {
                        throw new InvalidOperationException(string.Format("Entity \"{0}\": component \"{1}\" requires a \"{2}\" component.", this.Owner.Name, this.Name, requiredType.Name));
                    }

                    if (field != null)
                    {
                        field.SetValue(this, component);
                    }
                    else
                    {
                        property.SetValue(this, component);
                    }

                    this.Dependencies.Add(component);
                }
            }
        }

        /// <summary>
        /// Releases what the component holds outside its entity; called when it is removed from a
        /// live entity.
        /// </summary>
        protected internal virtual void DeleteDependencies()
        {
        }
    }
}
