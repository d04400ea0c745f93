using System.Collections.Generic;

namespace WaveEngine.Adapter.Graphics
{
    /// <summary>
    /// Comparer used for Z-index sorting.
    /// </summary>
    internal class SpriteComparer : IComparer<int>
    {
        /// <summary>
        /// Sprite Batch reference.
        /// </summary>
        private Graphics parent;

        /// <summary>
        /// Construct the comparer
        /// </summary>
        /// <param name="parent">Sprite batch reference.</param>
        public SpriteComparer(Graphics parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Returns comparison between 2 numbers.
        /// </summary>
        /// <param name="x">First position.</param>
        /// <param name="y">Second position.</param>
        /// <returns>Mayor (-1), Lesser (+1) or Equal (0)</returns>
        public int Compare(int x, int y)
        {
            //// If the z index is different we only compare those values.
            float x1 = this.parent.SpriteQueue[x].Depth;
            // Indices point into the parent's SpriteQueue and SpriteTextures, so both lists must
            // share the same order.
            float x2 = this.parent.SpriteQueue[y].Depth;
            // Larger depth sorts first, which gives descending depth order.
            if (x1 > x2)
            {
                return -1;
            }
            else if (x1 < x2)
            {
                return 1;
            }

            //// If z index is the same we compare the texture handles so we don't unnecessary texture changes.

            uint x1h = this.parent.SpriteTextures[x].TextureHandle;
            // Equal depths are grouped by texture handle, so runs of one texture stay together and
            // rebinding is cut down.
            uint x2h = this.parent.SpriteTextures[y].TextureHandle;

            if (x1h > x2h)
            {
                return -1;
            }
            else if (x1h < x2h)
            {
                return 1;
            }

            // Zero only for equal depth and equal texture. The order among such sprites then
            // depends on the sort used.
            return 0;
        }
    }
}
