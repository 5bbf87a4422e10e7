using System;
using System.Runtime.InteropServices;

namespace Torritix.CommandPowerManager.Utilities
{
    /// <summary>
    /// Maps packed structures to and from byte buffers
    /// </summary>
    public static class ByteMapper
    {
        /// <summary>
        /// Reads a structure from a buffer
        /// </summary>
        /// <typeparam name="T">Sequential structure</typeparam>
        /// <param name="buffer">Source buffer</param>
        /// <param name="offset">Offset of the structure in the buffer</param>
        /// <returns>The structure</returns>
        /// <exception cref="ArgumentException">The buffer is too short</exception>
        public static T BytesToStruct<T>(byte[] buffer, int offset) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            if (buffer == null || offset < 0 || offset + size > buffer.Length)
            {
                throw new ArgumentException(String.Format("Buffer too short for {0} at offset {1}", typeof(T).Name, offset));
            }
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(IntPtr.Add(handle.AddrOfPinnedObject(), offset), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Writes a structure into a new buffer of its size
        /// </summary>
        /// <typeparam name="T">Sequential structure</typeparam>
        /// <param name="value">The structure</param>
        /// <returns>Bytes of the structure</returns>
        public static byte[] StructToBytes<T>(T value) where T : struct
        {
            byte[] buffer = new byte[Marshal.SizeOf(typeof(T))];
            GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(value, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return buffer;
        }
    }
}
