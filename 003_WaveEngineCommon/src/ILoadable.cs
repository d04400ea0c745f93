using System;

namespace WaveEngine.Common
{
    /// <summary>
    /// An asset that is read from a content file.
    /// </summary>
    public interface ILoadable
    {
        /// <summary>
        /// Gets or sets the path the asset was loaded from.
        /// </summary>
        string AssetPath { get; set; }

        /// <summary>
        /// Gets the version of the reader, written after the type name in asset files.
        /// </summary>
        Version ReaderVersion { get; }

        /// <summary>
        /// Releases the asset's data.
        /// </summary>
        void Unload();
    }
}
