using DceRpc;
using BelneNo;
using System.Collections.Generic;
using System.Linq;

namespace ProfinetComms
{
    /// <summary>
    /// One IO data object (or IOCS) of an IOCR API entry: slot, subslot and its offset in the
    /// frame, two bytes each.
    /// </summary>
    public class IoDataObject : DceRpcPayload
    {
        public ushort Slot;
        public ushort Subslot;
        public ushort FrameOffset;

        public override byte[] ToByteArray()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(Interop.ToByteArray(Slot));
            bytes.AddRange(Interop.ToByteArray(Subslot));
            bytes.AddRange(Interop.ToByteArray(FrameOffset));
            return bytes.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            Slot = Interop.U16FromByteArray(payload.Skip(offset).Take(2).ToArray());
            Subslot = Interop.U16FromByteArray(payload.Skip(offset + 2).Take(2).ToArray());
            FrameOffset = Interop.U16FromByteArray(payload.Skip(offset + 4).Take(2).ToArray());

            return 6;
        }
    }
}
