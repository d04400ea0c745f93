using System;

namespace WaveEngine.Framework.Graphics
{
    /// <summary>
    /// Mesh information sorted by SortId.
    /// Used for internal mesh transparency rendering.
    /// </summary>
    struct DrawableMesh : IComparable
    {
        /// <summary>
        /// The index
        /// </summary>
        public int Index;

        /// <summary>
        /// The drawable
        /// </summary>
        public Drawable Drawable;

        /// <summary>
        /// The sort identifier
        /// </summary>
        public long SortId;

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>Total order of two objects</returns>
        /// <exception cref="System.ArgumentException">Object is not a User</exception>
        public int CompareTo(object obj)
        {
            if (obj is DrawableMesh)
            {
                DrawableMesh dm = (DrawableMesh)obj;
                // Compares other against this, giving a descending order by SortId with the
                // highest first. Any non-DrawableMesh, including null, throws.
                return dm.SortId.CompareTo(this.SortId);
            }

            throw new ArgumentException("Object is not a User");
        }
    }
}
