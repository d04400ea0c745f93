/*
 * Keeps a copy of vertex data in unmanaged memory sized from the format's stride, alongside a
 * handle and a bound flag. Every SetData overload ends in CopyData, which frees the previous block
 * before allocating a new one. The finalizer frees whatever block remains.
 */
using System;
using System.Runtime.InteropServices;
using WaveEngine.Common.Graphics;

namespace WaveEngine.Common.Graphics
{
    public class VertexBuffer
    {
        /// <summary>
        /// Zero whenever no block is held; FreePointer relies on this so a block is not freed
        /// twice.
        /// </summary>
        private IntPtr bufferData;
        public IntPtr Data
        {
            get
            {
                return this.bufferData;
            }
        }

        public uint VertexBufferHandle
        {
            get;
            set;
        }

        public int VertexCount
        {
            get;
            private set;
        }

        public bool Bound { get; set; }

        public VertexBufferFormat VertexBufferFormat { get; private set; }

        public VertexBuffer(VertexBufferFormat format)
        {
            this.bufferData = IntPtr.Zero;
            this.VertexCount = 0;
            this.Bound = false;
            this.VertexBufferFormat = format;
        }

        ~VertexBuffer()
        {
            this.FreePointer();
        }

        public virtual void SetData<T>(T[] data) where T : struct
        {
            // A null array gives count zero, so the call only releases the current block.
            int count = 0;
            if (data != null)
            {
                count = data.Length;
            }

            this.SetData<T>(data, count, 0);
        }

        public virtual void SetData<T>(T[] data, int count)
            where T : struct
        {
            this.SetData<T>(data, count, 0);
        }

        public virtual void SetData<T>(T[] data, int count, int offset)
            where T : struct
        {
            this.CopyData<T>(data, count, offset);
        }

        private void CopyData<T>(T[] data, int count, int offset)
            where T : struct
        {
            // VertexCount takes count even when data is null, before the old block is released.
            this.VertexCount = count;
            this.FreePointer();
            if (data != null)
            {
                // Pinning stops the garbage collector from moving the array while its address is
                // used for the copy; offset counts vertices, scaled by stride into bytes.
                GCHandle pinData = GCHandle.Alloc(data, GCHandleType.Pinned);
                IntPtr pinPointer = pinData.AddrOfPinnedObject() + (offset * this.VertexBufferFormat.Stride);

                // Size in bytes, e.g. stride 32 with 100 vertices gives 3200, copied from the
                // vertex at offset on.
                int size = this.VertexBufferFormat.Stride * count;
                this.bufferData = Marshal.AllocHGlobal(size);

                UnsafeMethods.CopyPointer(pinPointer, this.bufferData, size);
                pinData.Free();
            }
        }

        private void FreePointer()
        {
            if (this.bufferData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(this.bufferData);
                this.bufferData = IntPtr.Zero;
            }
        }
    }
}
