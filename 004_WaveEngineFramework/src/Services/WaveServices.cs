using System;
using System.Collections.Generic;

namespace WaveEngine.Framework.Services
{
    /// <summary>
    /// The registry of the game's services, initialized and updated in registration order.
    /// </summary>
    public static class WaveServices
    {
        /// <summary>
        /// The services in registration order.
        /// </summary>
        private static List<Service> services = new List<Service>();

        /// <summary>
        /// The services by the type they were registered as.
        /// </summary>
        private static Dictionary<Type, Service> registry = new Dictionary<Type, Service>();

        /// <summary>
        /// Gets the assets service.
        /// </summary>
        public static Assets Assets
        {
            get { return GetService<Assets>(); }
        }

        /// <summary>
        /// Gets the graphics device.
        /// </summary>
        public static GraphicsDevice GraphicsDevice
        {
            get { return GetService<GraphicsDevice>(); }
        }

        /// <summary>
        /// Gets the input service.
        /// </summary>
        public static Input Input
        {
            get { return GetService<Input>(); }
        }

        /// <summary>
        /// Gets the layout service.
        /// </summary>
        public static Layout Layout
        {
            get { return GetService<Layout>(); }
        }

        /// <summary>
        /// Gets the music player.
        /// </summary>
        public static MusicPlayer MusicPlayer
        {
            get { return GetService<MusicPlayer>(); }
        }

        /// <summary>
        /// Gets the platform service.
        /// </summary>
        public static Platform Platform
        {
            get { return GetService<Platform>(); }
        }

        /// <summary>
        /// Gets the random number service.
        /// </summary>
        public static Random Random
        {
            get { return GetService<Random>(); }
        }

        /// <summary>
        /// Gets the screen layers.
        /// </summary>
        public static ScreenLayers ScreenLayers
        {
            get { return GetService<ScreenLayers>(); }
        }

        /// <summary>
        /// Gets the sound player.
        /// </summary>
        public static SoundPlayer SoundPlayer
        {
            get { return GetService<SoundPlayer>(); }
        }

        /// <summary>
        /// Gets the storage service.
        /// </summary>
        public static Storage Storage
        {
            get { return GetService<Storage>(); }
        }

        /// <summary>
        /// Gets the timer factory.
        /// </summary>
        public static TimerFactory TimerFactory
        {
            get { return GetService<TimerFactory>(); }
        }

        /// <summary>
        /// Gets the viewport manager.
        /// </summary>
        public static ViewportManager ViewportManager
        {
            get { return GetService<ViewportManager>(); }
        }

        /// <summary>
        /// Registers a service as type T, replacing one registered before as T.
        /// </summary>
        /// <typeparam name="T">The type to find it by.</typeparam>
        /// <param name="service">The service.</param>
        public static void RegisterService<T>(T service) where T : Service
        {
            Service old;
            if (registry.TryGetValue(typeof(T), out old))
            {
                services.Remove(old);
            }

            registry[typeof(T)] = service;
            services.Add(service);
        }

        /// <summary>
        /// Gets the service registered as type T.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <returns>The service, or null.</returns>
        public static T GetService<T>() where T : Service
        {
            return (T)GetService(typeof(T));
        }

        /// <summary>
        /// Gets the service registered as a type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The service, or null.</returns>
        public static object GetService(Type type)
        {
            Service service;
            registry.TryGetValue(type, out service);
            return service;
        }

        /// <summary>
        /// Initializes every registered service, in registration order.
        /// </summary>
        public static void InitializeServices()
        {
            foreach (Service service in services)
            {
                service.BaseInitialize();
            }
        }

        /// <summary>
        /// Updates the updatable services, in registration order.
        /// </summary>
        /// <param name="gameTime">The elapsed time.</param>
        public static void UpdateServices(TimeSpan gameTime)
        {
            foreach (Service service in services)
            {
                UpdatableService updatable = service as UpdatableService;
                if (updatable != null)
                {
                    updatable.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Disposes the disposable services and empties the registry.
        /// </summary>
        public static void DisposeServices()
        {
            foreach (Service service in services)
            {
                IDisposable disposable = service as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            services.Clear();
            registry.Clear();
        }
    }
}
