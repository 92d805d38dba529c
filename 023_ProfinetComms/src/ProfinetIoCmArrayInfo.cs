using DceRpc;
using System.Collections.Generic;
using System.Linq;
using BelneNo;

namespace ProfinetComms
{
    /// <summary>
    /// This block is used to hold the array infomation when reading a record.
    /// </summary>
    public class ProfinetIoCmArrayInfo : DceRpcPayload
    {
        /// <summary>
        /// All three values are written and read with their byte order reversed relative to the
        /// other blocks, so the two directions must stay symmetric.
        /// </summary>
        public uint MaxSize;
        public uint Offset = 0;
        public uint ActualSize;

        /// <summary>
        /// Converts the ProfinetIoCmArrayInfo message to a byte array.
        /// </summary>
        /// <returns>A byte array containing the ProfinetIoCmArrayInfo data.</returns>
        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();

            payload.AddRange(Interop.ReverseByteOrder(MaxSize).ToByteArray());
            payload.AddRange(Interop.ReverseByteOrder(Offset).ToByteArray());
            payload.AddRange(Interop.ReverseByteOrder(ActualSize).ToByteArray());

            return payload.ToArray();
        }

        /// <summary>
        /// Converts a byte array into a ProfinetIoCmArrayInfo object.
        /// </summary>
        /// <param name="payload">The raw byte array to decode.</param>
        /// <param name="offset">The offset into the byte array to start decoding.</param>
        /// <param name="len">The length of the buffer to be decoded.</param>
        /// <returns>The number of octets used by the structure from the payload.</returns>
        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            // Each field is 4 bytes at a fixed position: MaxSize at +0, Offset at +4 and
            // ActualSize at +8, for 12 bytes in total. The len argument is ignored.
            MaxSize = Interop.ReverseByteOrder(Interop.U32FromByteArray(payload.Skip(offset).Take(4).ToArray()));
            Offset = Interop.ReverseByteOrder(Interop.U32FromByteArray(payload.Skip(offset + 4).Take(4).ToArray()));
            ActualSize = Interop.ReverseByteOrder(Interop.U32FromByteArray(payload.Skip(offset + 8).Take(4).ToArray()));

            return 4 + 4 + 4;
        }
    }
}
