using System;
using System.Collections.Generic;
using WaveEngine.Framework.Graphics;

namespace WaveEngine.Framework
{
    /// <summary>
    /// An object of a scene: a named set of components, with child entities.
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Number of entities created, used for default names.
        /// </summary>
        private static int instances;

        /// <summary>
        /// The components, in the order they were added.
        /// </summary>
        private List<Component> components;

        /// <summary>
        /// The child entities.
        /// </summary>
        private List<Entity> children;

        /// <summary>
        /// Whether the components have been resolved.
        /// </summary>
        private bool isResolved;

        /// <summary>
        /// Whether the entity has been initialized in its scene.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Whether the behaviors are updated.
        /// </summary>
        private bool isActive;

        /// <summary>
        /// Initializes a new instance of the <see cref="Entity"/> class with a unique name.
        /// </summary>
        public Entity()
            : this("Entity" + instances)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Entity"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public Entity(string name)
        {
            instances++;
            this.Name = name;
            this.components = new List<Component>();
            this.children = new List<Entity>();
            this.isActive = true;
            this.IsVisible = true;
            this.SpreadVisibleProperty = true;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether its drawables draw.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Gets a value indicating whether a hidden entity also hides its children's drawables.
        /// </summary>
        public bool SpreadVisibleProperty { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether its behaviors are updated; each behavior is
        /// told of the change.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            set
            {
                this.isActive = value;
                foreach (Component component in this.components)
                {
                    Behavior behavior = component as Behavior;
                    if (behavior != null)
                    {
                        behavior.ActiveNotification(value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the scene the entity belongs to.
        /// </summary>
        public Scene Scene { get; private set; }

        /// <summary>
        /// Gets the parent entity, or null for a root.
        /// </summary>
        public Entity Parent { get; private set; }

        /// <summary>
        /// Adds a component; on a running entity it is resolved, initialized and registered at once.
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns>This entity.</returns>
        public Entity AddComponent(Component component)
        {
            component.Owner = this;
            this.components.Add(component);
            if (this.isInitialized)
            {
                component.ResolveDependencies();
                this.Register(component);
                component.BaseInitialize();
            }

            return this;
        }

        /// <summary>
        /// Removes the component of exactly type T, if any.
        /// </summary>
        /// <typeparam name="T">The component type.</typeparam>
        /// <returns>This entity.</returns>
        public Entity RemoveComponent<T>() where T : Component
        {
            Component component = this.FindComponent<T>();
            if (component != null)
            {
                this.components.Remove(component);
                if (this.isInitialized)
                {
                    this.Release(component);
                }
            }

            return this;
        }

        /// <summary>
        /// Finds the component of exactly type T.
        /// </summary>
        /// <typeparam name="T">The component type.</typeparam>
        /// <returns>The component, or null.</returns>
        public T FindComponent<T>() where T : Component
        {
            return (T)this.FindComponent(typeof(T), true);
        }

        /// <summary>
        /// Finds the first component that is a T.
        /// </summary>
        /// <typeparam name="T">The component type.</typeparam>
        /// <returns>The component, or null.</returns>
        public T FindComponentOfType<T>() where T : Component
        {
            return (T)this.FindComponent(typeof(T), false);
        }

        /// <summary>
        /// Adds a child entity; under a running entity it is initialized at once.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <returns>This entity.</returns>
        public Entity AddChild(Entity child)
        {
            child.Parent = this;
            this.children.Add(child);
            child.SetScene(this.Scene);
            if (this.isInitialized)
            {
                child.Initialize();
            }

            return this;
        }

        /// <summary>
        /// Removes the child with that name, if any.
        /// </summary>
        /// <param name="name">The child's name.</param>
        public void RemoveChild(string name)
        {
            Entity child = this.FindChild(name);
            if (child != null)
            {
                this.children.Remove(child);
                child.Parent = null;
                child.Destroy();
            }
        }

        /// <summary>
        /// Finds the child with that name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The child, or null.</returns>
        public Entity FindChild(string name)
        {
            return this.children.Find(c => c.Name == name);
        }

        /// <summary>
        /// Resolves the required components of every component again.
        /// </summary>
        public void RefreshDependencies()
        {
            this.isResolved = false;
            this.ResolveDependencies();
        }

        /// <summary>
        /// Finds a component of a type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="isExactType">Whether derived types are refused.</param>
        /// <returns>The component, or null.</returns>
        internal Component FindComponent(Type type, bool isExactType)
        {
            return this.components.Find(c => isExactType ? c.GetType() == type : type.IsInstanceOfType(c));
        }

        /// <summary>
        /// Resolves the components once.
        /// </summary>
        internal void ResolveDependencies()
        {
            if (!this.isResolved)
            {
                this.isResolved = true;
                for (int i = 0; i < this.components.Count; i++)
                {
                    this.components[i].ResolveDependencies();
                }
            }
        }

        /// <summary>
        /// Initializes the entity in its scene: resolves all components, then registers and
        /// initializes each, dependencies first, then the children.
        /// </summary>
        internal void Initialize()
        {
            if (this.isInitialized)
            {
                return;
            }

            this.isInitialized = true;
            this.ResolveDependencies();
            for (int i = 0; i < this.components.Count; i++)
            {
                this.Register(this.components[i]);
                this.components[i].BaseInitialize();
            }

            for (int i = 0; i < this.children.Count; i++)
            {
                this.children[i].Initialize();
            }
        }

        /// <summary>
        /// Sets the scene of this entity and its children.
        /// </summary>
        /// <param name="scene">The scene.</param>
        internal void SetScene(Scene scene)
        {
            this.Scene = scene;
            foreach (Entity child in this.children)
            {
                child.SetScene(scene);
            }
        }

        /// <summary>
        /// Takes a removed entity and its children out of the scene's managers.
        /// </summary>
        internal void Destroy()
        {
            foreach (Entity child in this.children)
            {
                child.Destroy();
            }

            if (this.isInitialized)
            {
                foreach (Component component in this.components)
                {
                    this.Release(component);
                }
            }
        }

        /// <summary>
        /// Registers a component with the managers of the scene.
        /// </summary>
        /// <param name="component">The component.</param>
        private void Register(Component component)
        {
            Drawable drawable = component as Drawable;
            if (drawable != null)
            {
                this.Scene.RenderManager.AddDrawable(drawable);
            }

            this.Scene.RenderManager.AddIsRenderComponent(component);
            Behavior behavior = component as Behavior;
            if (behavior != null && behavior.Family == FamilyType.Physics)
            {
                this.Scene.PhysicsManager.AddBehavior(behavior);
            }
            else if (behavior != null)
            {
                this.Scene.BehaviorManager.Add(behavior);
            }
        }

        /// <summary>
        /// Unregisters a component, lets it release its dependencies and disposes it.
        /// </summary>
        /// <param name="component">The component.</param>
        private void Release(Component component)
        {
            Drawable drawable = component as Drawable;
            if (drawable != null)
            {
                this.Scene.RenderManager.RemoveDrawable(drawable);
            }

            this.Scene.RenderManager.RemoveIsRenderComponent(component);
            Behavior behavior = component as Behavior;
            if (behavior != null && behavior.Family == FamilyType.Physics)
            {
                this.Scene.PhysicsManager.RemoveBehavior(behavior);
            }
            else if (behavior != null)
            {
                this.Scene.BehaviorManager.Remove(behavior);
            }

            component.DeleteDependencies();
            IDisposable disposable = component as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
