using System.Collections.Generic;

namespace SaveThePrincessProject.Towers.Pools
{
    /// <summary>
    /// Pool of one kind of object: a released object is cleaned up and handed out again, updated
    /// for the next request, before a new one is created.
    /// </summary>
    public abstract class SinglePool<T> : IPool<T>
    {
        private Stack<T> free = new Stack<T>();

        /// <summary>
        /// Gets a released object updated for the request, or a new one.
        /// </summary>
        public T GetObject(ObjectRequest req)
        {
            if (this.free.Count == 0)
            {
                return this.CreateObject(req);
            }

            T po = this.free.Pop();
            this.UpdateObject(po, req);
            return po;
        }

        /// <summary>
        /// Cleans the object up and keeps it for a later request.
        /// </summary>
        public void ReleaseObject(T po)
        {
            this.CleanUp(po);
            this.free.Push(po);
        }

        protected abstract T CreateObject(ObjectRequest req);

        protected abstract void UpdateObject(T po, ObjectRequest req);

        protected abstract void CleanUp(T po);
    }
}
