namespace WaveEngine.Framework.Services
{
    using System;
    using System.Collections.Generic;
    using WaveEngine.Common;
    using WaveEngine.Common.IO;
    using WaveEngine.Framework.Graphics;

    /// <summary>
    /// Collection of loaded assets for a given container.
    /// </summary>
    public class AssetsCollection : Dictionary<string, AssetsContainer.WritableTuple<int, ILoadable>>
    {
        /// <summary>
        /// Unloads the specified asset.
        /// </summary>
        /// <param name="name">The name.</param>
        public void UnloadAsset(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (this.ContainsKey(name))
            {                               
                // Item1 is a reference count; each unload call drops one reference.
                this[name].Item1 -= 1;

                // The asset is unloaded and removed only when the last reference goes, and a count
                // that is already zero or below is treated the same way.
                if (this[name].Item1 <= 0)
                {
                    this[name].Item2.Unload();
                    this.Remove(name);
                }
            }
        }
    }
}
