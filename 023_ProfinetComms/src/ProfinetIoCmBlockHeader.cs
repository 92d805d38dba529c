/*
 * Reads and writes the six-byte header that starts every block: a two-byte type, a two-byte
 * length, then one byte each for the major and minor version.
 */
using DceRpc;
using System.Collections.Generic;
using System.Linq;
using BelneNo;

namespace ProfinetComms
{
    public class ProfinetIoCmBlockHeader : DceRpcPayload
    {
        public BlockTypes BlockType;
        public ushort BlockLength;
        public byte BlockMajorVer;
        public byte BlockMinorVer;

        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();

            payload.AddRange(((ushort)BlockType).ToByteArray());
            payload.AddRange(BlockLength.ToByteArray());
            payload.Add(BlockMajorVer);
            payload.Add(BlockMinorVer);

            return payload.ToArray();
        }

        /// <summary>
        /// Always reports six bytes consumed; the stored BlockLength is not used to size or skip
        /// the body, so each block type parses its own fields.
        /// </summary>
        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            BlockType = (BlockTypes)Interop.U16FromByteArray(payload.Skip(offset).Take(2).ToArray());
            BlockLength = Interop.U16FromByteArray(payload.Skip(offset+2).Take(2).ToArray());
            BlockMajorVer = payload[offset + 4];
            BlockMinorVer = payload[offset + 5];

            return 2 + 2 + 1 + 1;
        }
    }
}
