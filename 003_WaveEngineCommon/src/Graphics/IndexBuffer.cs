/*
 * Holds its own copy of 16-bit indices with a handle and a bound flag, starting unbound.
 */
using System;

namespace WaveEngine.Common.Graphics
{
    public class IndexBuffer
    {
        public ushort[] Data;

        public uint IndexBufferHandle;

        public int IndexCount;

        public bool Bound;

        public IndexBuffer(ushort[] indices)
        {
            this.IndexCount = indices.Length;
            // Copying means later edits to the caller's array do not change Data.
            this.Data = new ushort[indices.Length];
            Array.Copy(indices, this.Data, indices.Length);
            this.Bound = false;
        }
    }
}
