namespace WaveEngine.Framework.Services
{
    using System;
    using System.IO;
    using System.Reflection;
    using WaveEngine.Common;
    using WaveEngine.Common.IO;
    using WaveEngine.Framework.Graphics;

    /// <summary>
    /// This class manage a cache of assets loaded from NautilusEngine format:
    /// File content format: uint32[File Header][string Asset type][byte True or False " to use deflate compression][object data]
    /// </summary>
    public sealed class AssetsContainer : IDisposable
    {
        /// <summary>
        /// Shared by every container in the process: each cache miss in any instance adds to it,
        /// and unloads or disposal subtract from it.
        /// </summary>
        private static int numTotalLoadedAssets;
        private IIOManager ioManager;
        private AssetsCollection loadedAssets;
        private bool disposed;

        /// <summary>
        /// Occurs when the instance of this class is disposed.
        /// </summary>
        public event EventHandler OnDisposed;

        /// <summary>
        /// Gets a value indicating whether if this instance is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return this.disposed;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetsContainer" /> class.
        /// </summary>
        /// <param name="ioManager">The IO manager.</param>
        public AssetsContainer(IIOManager ioManager)
        {
            this.ioManager = ioManager;
            this.loadedAssets = new AssetsCollection();
        }

        /// <summary>
        /// Loads the asset from an specified name.
        /// </summary>
        /// <typeparam name="T">An asset type.</typeparam>
        /// <param name="name">The asset name.</param>
        /// <returns> The loaded asset.</returns>
        public T LoadAsset<T>(string name) where T : ILoadable, new()
        {
           // Every entry point repeats the disposed check, so a disposed container never touches
           // the IO manager or the cache.
           if (this.disposed)
            {
                throw new ObjectDisposedException("AssetContainer");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            T asset = default(T);

            // The stream opened here is disposed when the using block ends, after loading has
            // finished or failed.
            using (Stream stream = this.ioManager.OpenContentFile(name))
            {
                // The service type that receives the load call is the generic argument of T's
                // ILoadable`1 interface. If T does not implement that interface, GetInterface
                // returns null and this line throws a NullReferenceException.
                Type[] serviceTypes = typeof(T).GetInterface("ILoadable`1", true).GetGenericArguments();
                if (serviceTypes.Length > 0)
                {
                    // If the interface had no generic arguments, no asset would be loaded and
                    // default(T) would be returned.
                    asset = this.LoadAssetInternal<T>(name, stream, serviceTypes[0]);
                }
            }

            return asset;
        }

        /// <summary>
        /// Loads the asset from a stream Object.
        /// </summary>
        /// <typeparam name="T">An asset type.</typeparam>
        /// <param name="assetName">An asset name without extension.</param>
        /// <param name="stream">A file stream.</param>
        /// <returns>
        /// The loaded asset.
        /// </returns>
        public T LoadAsset<T>(string assetName, Stream stream) where T : ILoadable, new()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("AssetContainer");
            }

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            if (string.IsNullOrEmpty(assetName))
            {
                throw new ArgumentNullException("assetName");
            }

            // Same service-type lookup as the name-based overload; the caller owns the stream
            // here. The stream is still disposed, because LoadAssetInternal wraps it in a
            // BinaryReader.
            Type[] serviceTypes = typeof(T).GetInterface("ILoadable`1", true).GetGenericArguments();
            if (serviceTypes.Length > 0)
            {
                return this.LoadAssetInternal<T>(assetName, stream, serviceTypes[0]);
            }

            return default(T);
        }

        /// <summary>
        /// Unloads an asset
        /// </summary>
        /// <param name="name">The asset name</param>
        public void UnloadAsset(string name)
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("AssetContainer");
            }

            // The cache removes the asset by name; this method always lowers the global count,
            // whatever the cache did with the name.
            this.loadedAssets.UnloadAsset(name);
            numTotalLoadedAssets--;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Loads the asset on a cache miss. A hit only raises the reference count and returns the
        /// cached instance, and on a hit the stream is neither read nor disposed.
        /// </summary>
        private TAsset LoadAssetInternal<TAsset>(string name, Stream stream, Type serviceType) where TAsset : ILoadable, new()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException("AssetContainer");
            }

            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            WritableTuple<int, ILoadable> value;
            if (this.loadedAssets.TryGetValue(name, out value))
            {
                // The count in Item1 tracks how many loads share this one instance.
                value.Item1 = value.Item1 + 1;
                return (TAsset)value.Item2;
            }

            // AssetPath is set before reading because the expected type name below needs
            // ReaderVersion from this instance.
            TAsset asset = new TAsset() { AssetPath = name };
            // Disposing the BinaryReader also disposes the underlying stream.
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // The first four bytes must equal this constant; any other value rejects the file
                // before the rest is read.
                int header = reader.ReadInt32();
                if (header != 0x4B5057)
                {
                    throw new InvalidOperationException("The file doesn't have a valid Wave Package header: " + name);
                }

                string typeName = reader.ReadString();
                // The file must name exactly this type and reader version, for example
                // "Namespace.Texture v2". Any version mismatch throws instead of misreading the
                // data.
                string expectedTypeName = typeof(TAsset).FullName + " v" + asset.ReaderVersion;

                if (string.Compare(typeName, expectedTypeName, StringComparison.InvariantCulture) != 0)
                {
                    throw new InvalidOperationException("Expected type \"" + expectedTypeName + "\", found type \"" + typeName + ".");
                }

                // One flag byte chooses between the gzip-wrapped payload and the raw remainder of
                // the stream.
                bool compress = reader.ReadBoolean();
                if (compress)
                {
                    // The gzip wrapper reads directly from the stream, whose position is just past
                    // the header fields read above.
                    using (Ionic.Zlib.GZipStream gzipStream = new Ionic.Zlib.GZipStream(stream, Ionic.Zlib.CompressionMode.Decompress))
                    {
                        Type instanceType = asset.GetType();
                        // Load is found by reflection on the runtime type. It is called with the
                        // registered service for serviceType and the payload stream.
                        MethodInfo methodInfo = instanceType.GetMethod("Load");
                        methodInfo.Invoke(asset, new object[] { WaveServices.GetService(serviceType), gzipStream });
                    }
                }
                else
                {
                    Type instanceType = asset.GetType();
                    MethodInfo methodInfo = instanceType.GetMethod("Load");
                    methodInfo.Invoke(asset, new object[] { WaveServices.GetService(serviceType), stream });
                }
            }

            // The asset is cached only after a successful load, so a header or type mismatch
            // leaves no entry or count.
            this.loadedAssets.Add(name, new WritableTuple<int, ILoadable>(1, asset));
            numTotalLoadedAssets++;

            return asset;
        }

        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Each cached asset is unloaded once, whatever its reference count, and the
                    // global count drops by one per entry.
                    foreach (var item in this.loadedAssets)
                    {
                        numTotalLoadedAssets--;
                        item.Value.Item2.Unload();
                    }

                    this.loadedAssets.Clear();
                }

                // OnDisposed fires before the disposed flag is set, so handlers still see
                // IsDisposed as false.
                if (this.OnDisposed != null)
                {
                    this.OnDisposed(this, new EventArgs());
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// This class represents a Writable Tuple
        /// </summary>
        /// <typeparam name="T1">Simple class of type T1</typeparam>
        /// <typeparam name="T2">Simple class of type T2</typeparam>
        public class WritableTuple<T1, T2>
        {
            /// <summary>
            /// Gets or sets the item1.
            /// </summary>
            /// <value>
            /// The item1.
            /// </value>
            public T1 Item1 { get; set; }

            /// <summary>
            /// Gets or sets the item2.
            /// </summary>
            /// <value>
            /// The item2.
            /// </value>
            public T2 Item2 { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="WritableTuple{T1, T2}"/> class.
            /// </summary>
            /// <param name="item1">The item1.</param>
            /// <param name="item2">The item2.</param>
            public WritableTuple(T1 item1, T2 item2)
            {
                this.Item1 = item1;
                this.Item2 = item2;
            }
        }
    }
}
