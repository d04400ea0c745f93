using System.IO;

namespace WaveEngine.Common
{
    /// <summary>
    /// An asset whose Load takes a service of type T; the assets container finds T by reflection.
    /// </summary>
    /// <typeparam name="T">The service the asset is loaded with.</typeparam>
    public interface ILoadable<T> : ILoadable
    {
        /// <summary>
        /// Reads the asset from the stream.
        /// </summary>
        /// <param name="service">The service the asset needs.</param>
        /// <param name="stream">The asset data.</param>
        void Load(T service, Stream stream);
    }
}
