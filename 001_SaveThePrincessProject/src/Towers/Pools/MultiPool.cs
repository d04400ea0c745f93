using System.Collections.Generic;

namespace SaveThePrincessProject.Towers.Pools
{
    /// <summary>
    /// Pool of several kinds of object: one SinglePool per key, where requests and objects of the
    /// same kind give the same key.
    /// </summary>
    public abstract class MultiPool<T> : IPool<T>
    {
        private Dictionary<int, SinglePool<T>> pools;

        protected MultiPool(int typeCount)
        {
            this.pools = new Dictionary<int, SinglePool<T>>(typeCount);
        }

        /// <summary>
        /// Gets an object from the pool of the request's kind.
        /// </summary>
        public T GetObject(ObjectRequest req)
        {
            return this.GetPool(this.GetKeyForRequest(req)).GetObject(req);
        }

        /// <summary>
        /// Gives the object back to the pool of its kind.
        /// </summary>
        public void ReleaseObject(T po)
        {
            this.GetPool(this.GetKeyForObject(po)).ReleaseObject(po);
        }

        protected abstract SinglePool<T> CreateSinglePool();

        protected abstract int GetKeyForRequest(ObjectRequest req);

        protected abstract int GetKeyForObject(T po);

        private SinglePool<T> GetPool(int key)
        {
            SinglePool<T> pool;
            if (!this.pools.TryGetValue(key, out pool))
            {
                pool = this.CreateSinglePool();
                this.pools.Add(key, pool);
            }

            return pool;
        }
    }
}
