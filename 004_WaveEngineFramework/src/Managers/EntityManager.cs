using System;
using System.Collections.Generic;

namespace WaveEngine.Framework.Managers
{
    /// <summary>
    /// Holds the root entities of a scene, findable by name.
    /// </summary>
    public class EntityManager : Common.Manager, IDisposable
    {
        /// <summary>
        /// The scene.
        /// </summary>
        private Scene scene;

        /// <summary>
        /// The root entities, in the order they were added.
        /// </summary>
        private List<Entity> entities;

        /// <summary>
        /// The decorators added, by entity name.
        /// </summary>
        private Dictionary<string, BaseDecorator> decorators;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityManager"/> class.
        /// </summary>
        /// <param name="scene">The scene.</param>
        public EntityManager(Scene scene)
        {
            this.scene = scene;
            this.entities = new List<Entity>();
            this.decorators = new Dictionary<string, BaseDecorator>();
        }

        /// <summary>
        /// Gets the root entities; entities added while it is enumerated are included.
        /// </summary>
        public IEnumerable<Entity> EntityGraph
        {
            get
            {
                for (int i = 0; i < this.entities.Count; i++)
                {
                    yield return this.entities[i];
                }
            }
        }

        /// <summary>
        /// Adds a root entity; in an initialized scene it is initialized at once.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <exception cref="System.InvalidOperationException">When the name is taken.</exception>
        public void Add(Entity entity)
        {
            if (this.Find(entity.Name) != null)
            {
                throw new InvalidOperationException("There is already an entity named \"" + entity.Name + "\".");
            }

            this.entities.Add(entity);
            entity.SetScene(this.scene);
            if (this.scene.IsInitialized)
            {
                entity.Initialize();
            }
        }

        /// <summary>
        /// Adds the entity of a decorator, which <see cref="Find{T}"/> then returns.
        /// </summary>
        /// <param name="decorator">The decorator.</param>
        public void Add(BaseDecorator decorator)
        {
            this.Add(decorator.Entity);
            this.decorators[decorator.Name] = decorator;
        }

        /// <summary>
        /// Removes a root entity and takes its components out of the scene.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void Remove(Entity entity)
        {
            if (this.entities.Remove(entity))
            {
                this.decorators.Remove(entity.Name);
                entity.Destroy();
            }
        }

        /// <summary>
        /// Removes the entity of a decorator.
        /// </summary>
        /// <param name="decorator">The decorator.</param>
        public void Remove(BaseDecorator decorator)
        {
            this.Remove(decorator.Entity);
        }

        /// <summary>
        /// Finds a root entity by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The entity, or null.</returns>
        public Entity Find(string name)
        {
            return this.entities.Find(e => e.Name == name);
        }

        /// <summary>
        /// Finds the decorator added for an entity name.
        /// </summary>
        /// <typeparam name="T">The decorator type.</typeparam>
        /// <param name="name">The entity name.</param>
        /// <returns>The decorator, or null.</returns>
        public T Find<T>(string name) where T : BaseDecorator
        {
            BaseDecorator decorator;
            this.decorators.TryGetValue(name, out decorator);
            return decorator as T;
        }

        /// <summary>
        /// Takes every entity out of the scene.
        /// </summary>
        public void Dispose()
        {
            foreach (Entity entity in this.entities)
            {
                entity.Destroy();
            }

            this.entities.Clear();
            this.decorators.Clear();
        }

        /// <summary>
        /// Nothing to initialize.
        /// </summary>
        protected override void Initialize()
        {
        }
    }
}
