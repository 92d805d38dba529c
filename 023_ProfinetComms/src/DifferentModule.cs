/*
 * Serializes and parses a module record that carries a nested list of submodule records. The
 * module writes slot, ID, state and a submodule count, then each submodule's own bytes in array
 * order. Parsing reads the same fixed header, sizes the array from the count and lets each
 * submodule parse itself at the advancing offset. Both FromByteArray methods return the number of
 * bytes consumed, which the caller adds to its offset to find the next record.
 */
using DceRpc;
using BelneNo;
using System.Collections.Generic;
using System.Linq;

namespace ProfinetComms
{ 
    public class DifferentModule : DceRpcPayload
    {
        public ushort Slot;
        public uint ID;
        public DifferentModuleStates ModuleState;

        public DifferentSubmodule[] Submodules = new DifferentSubmodule[0];

        public override byte[] ToByteArray()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(Interop.ToByteArray(Slot));
            bytes.AddRange(Interop.ToByteArray(ID));
            bytes.AddRange(Interop.ToByteArray((ushort)ModuleState));

            // The count goes ahead of the submodules so FromByteArray knows how many records to
            // read back; an empty array writes a count of zero and nothing after it.
            bytes.AddRange(Interop.ToByteArray((ushort)Submodules.Length));
            foreach (var submodule in Submodules)
            {
                bytes.AddRange(submodule.ToByteArray());
            }
            return bytes.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;

            Slot = Interop.U16FromByteArray(payload.Skip(offset).Take(2).ToArray());
            ID = Interop.U32FromByteArray(payload.Skip(offset + 2).Take(4).ToArray());
            ModuleState = (DifferentModuleStates)Interop.U16FromByteArray(payload.Skip(offset + 6).Take(2).ToArray());
            var subModuleCount = Interop.U16FromByteArray(payload.Skip(offset + 8).Take(2).ToArray());

            // The fixed header is 10 bytes: slot at 0, ID at 2, state at 6 and count at 8. With
            // two submodules of 8 bytes each, offset ends 26 past start.
            offset += 10;

            Submodules = new DifferentSubmodule[subModuleCount];
            for (int i = 0; i < subModuleCount; i++)
            {
                Submodules[i] = new DifferentSubmodule();
                offset += Submodules[i].FromByteArray(payload, offset);
            }

            return offset - start;
        }
    }

    public class DifferentSubmodule : DceRpcPayload
    {
        public ushort Subslot;
        public uint ID;
        public DifferentSubmoduleStateFlags State;

        public override byte[] ToByteArray()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(Interop.ToByteArray(Subslot));
            bytes.AddRange(Interop.ToByteArray(ID));
            bytes.AddRange(Interop.ToByteArray((ushort)State));
            return bytes.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            int start = offset;

            Subslot = Interop.U16FromByteArray(payload.Skip(offset).Take(2).ToArray());
            ID = Interop.U32FromByteArray(payload.Skip(offset + 2).Take(4).ToArray());
            State = (DifferentSubmoduleStateFlags)Interop.U16FromByteArray(payload.Skip(offset + 6).Take(2).ToArray());

            offset += 8;

            return offset - start;
        }
    }
}
