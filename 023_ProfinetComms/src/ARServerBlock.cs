/*
 * Serializes and parses a block whose body is only a two-byte length followed by a UTF-8 station
 * name, behind the shared block header. Unlike ARBlockRequest, the name is written with its case
 * unchanged.
 */
using DceRpc;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelneNo;

namespace ProfinetComms
{
    public class ARServerBlock : ProfinetIoCmBlock
    {
        private const int MaxProfinetNameLength = 240;
        public string StationName = "";

        /// <summary>
        /// Converts the ARServerBlock message to a byte array.
        /// </summary>
        /// <returns>A byte array containing the ARServerBlock data.</returns>
        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();

            byte[] name = Encoding.UTF8.GetBytes(StationName);
            // Names longer than 240 bytes are cut to 240, and the length field holds the number of
            // bytes actually written.
            payload.AddRange(((ushort)(name.Length < MaxProfinetNameLength ? name.Length : MaxProfinetNameLength)).ToByteArray());
            payload.AddRange(name.Length < MaxProfinetNameLength ? name : name.Take(MaxProfinetNameLength).ToArray());

            BlockHeader.BlockType = BlockTypes.ARServerBlock;
            // An empty name gives a two-byte body and a BlockLength of 4.
            BlockHeader.BlockLength = (ushort)(payload.Count + 2);
            BlockHeader.BlockMajorVer = 1;
            BlockHeader.BlockMinorVer = 0;

            payload.InsertRange(0, BlockHeader.ToByteArray());

            return payload.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            int initOffset = offset;

            BlockHeader = new ProfinetIoCmBlockHeader();
            offset += BlockHeader.FromByteArray(payload, offset);

            ushort NameLength = Interop.U16FromByteArray(payload.Skip(offset).Take(2).ToArray());
            offset += 2;
            // Reads exactly the stored length, so the returned count is 6 header bytes plus 2 plus
            // that length.
            StationName = Encoding.UTF8.GetString(payload, offset, NameLength);
            offset += NameLength;

            return offset - initOffset;
        }
    }
}
