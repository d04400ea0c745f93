using System;

namespace WaveEngine.Common
{
    /// <summary>
    /// Raw memory helpers.
    /// </summary>
    public static class UnsafeMethods
    {
        /// <summary>
        /// Copies sizeInBytes bytes from source to destination; the blocks must not overlap.
        /// </summary>
        public static unsafe void CopyPointer(IntPtr source, IntPtr destination, int sizeInBytes)
        {
            Buffer.MemoryCopy(source.ToPointer(), destination.ToPointer(), sizeInBytes, sizeInBytes);
        }
    }
}
