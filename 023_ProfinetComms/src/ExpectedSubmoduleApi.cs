using DceRpc;
using BelneNo;
using System.Collections.Generic;
using System.Linq;

namespace ProfinetComms
{
    /// <summary>
    /// One API's entry inside ExpectedSubmoduleBlockRequest: API, slot, module ident, module
    /// properties, then the count and entries of its submodules.
    /// </summary>
    public class ExpectedSubmoduleApi : DceRpcPayload
    {
        public uint ApiRef;
        public ushort Slot;
        public uint ModuleIdentNumber;
        public ushort ModuleProperties;
        public ExpectedSubmodule[] Submodules = new ExpectedSubmodule[0];

        public override byte[] ToByteArray()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(Interop.ToByteArray(ApiRef));
            bytes.AddRange(Interop.ToByteArray(Slot));
            bytes.AddRange(Interop.ToByteArray(ModuleIdentNumber));
            bytes.AddRange(Interop.ToByteArray(ModuleProperties));
            bytes.AddRange(Interop.ToByteArray((ushort)Submodules.Length));
            foreach (var submodule in Submodules)
                bytes.AddRange(submodule.ToByteArray());
            return bytes.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;

            ApiRef = Interop.U32FromByteArray(payload.Skip(offset).Take(4).ToArray());
            Slot = Interop.U16FromByteArray(payload.Skip(offset + 4).Take(2).ToArray());
            ModuleIdentNumber = Interop.U32FromByteArray(payload.Skip(offset + 6).Take(4).ToArray());
            ModuleProperties = Interop.U16FromByteArray(payload.Skip(offset + 10).Take(2).ToArray());
            var submoduleCount = Interop.U16FromByteArray(payload.Skip(offset + 12).Take(2).ToArray());
            offset += 14;

            Submodules = new ExpectedSubmodule[submoduleCount];
            for (int i = 0; i < submoduleCount; i++)
            {
                Submodules[i] = new ExpectedSubmodule();
                offset += Submodules[i].FromByteArray(payload, offset);
            }

            return offset - start;
        }
    }

    /// <summary>
    /// One expected submodule: subslot, submodule ident, properties, then one data description
    /// (two for a submodule with input and output, as the type bits 0-1 of the properties say).
    /// </summary>
    public class ExpectedSubmodule : DceRpcPayload
    {
        public ushort Subslot;
        public uint SubmoduleIdentNumber;
        /// <summary>Bits 0-1: 0 no IO, 1 input, 2 output, 3 input and output.</summary>
        public ushort SubmoduleProperties;
        public DataDescription[] DataDescriptions = new DataDescription[] { new DataDescription { Type = 1 } };

        public override byte[] ToByteArray()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(Interop.ToByteArray(Subslot));
            bytes.AddRange(Interop.ToByteArray(SubmoduleIdentNumber));
            bytes.AddRange(Interop.ToByteArray(SubmoduleProperties));
            foreach (var description in DataDescriptions)
                bytes.AddRange(description.ToByteArray());
            return bytes.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;

            Subslot = Interop.U16FromByteArray(payload.Skip(offset).Take(2).ToArray());
            SubmoduleIdentNumber = Interop.U32FromByteArray(payload.Skip(offset + 2).Take(4).ToArray());
            SubmoduleProperties = Interop.U16FromByteArray(payload.Skip(offset + 6).Take(2).ToArray());
            offset += 8;

            DataDescriptions = new DataDescription[(SubmoduleProperties & 0x3) == 3 ? 2 : 1];
            for (int i = 0; i < DataDescriptions.Length; i++)
            {
                DataDescriptions[i] = new DataDescription();
                offset += DataDescriptions[i].FromByteArray(payload, offset);
            }

            return offset - start;
        }
    }

    /// <summary>
    /// Type (1 input, 2 output), data length, and the lengths of the IOCS and IOPS.
    /// </summary>
    public class DataDescription : DceRpcPayload
    {
        public ushort Type;
        public ushort SubmoduleDataLength;
        public byte LengthIOCS = 1;
        public byte LengthIOPS = 1;

        public override byte[] ToByteArray()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(Interop.ToByteArray(Type));
            bytes.AddRange(Interop.ToByteArray(SubmoduleDataLength));
            bytes.Add(LengthIOCS);
            bytes.Add(LengthIOPS);
            return bytes.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            Type = Interop.U16FromByteArray(payload.Skip(offset).Take(2).ToArray());
            SubmoduleDataLength = Interop.U16FromByteArray(payload.Skip(offset + 2).Take(2).ToArray());
            LengthIOCS = payload[offset + 4];
            LengthIOPS = payload[offset + 5];

            return 6;
        }
    }
}
