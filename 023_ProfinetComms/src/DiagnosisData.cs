using System.Collections.Generic;
using System.Linq;
using BelneNo;

namespace ProfinetComms
{
    public class DiagnosisData : ProfinetIoCmBlock
    {
        public uint ApiRef;

        public ushort Slot;

        public ushort Subslot;

        public ushort Channel;

        public ChannelPropertyFlags ChannelProperties;

        public ushort UserStructID;

        public byte[] UserData = new byte[0];

        public override byte[] ToByteArray()
        {
            var ret = new List<byte>();

            ret.AddRange(Interop.ToByteArray(ApiRef));
            ret.AddRange(Interop.ToByteArray(Slot));
            ret.AddRange(Interop.ToByteArray(Subslot));
            ret.AddRange(Interop.ToByteArray(Channel));
            ret.AddRange(Interop.ToByteArray((ushort) ChannelProperties));
            ret.AddRange(Interop.ToByteArray(UserStructID));
            ret.AddRange(UserData);

            BlockHeader.BlockType = BlockTypes.DiagnosisData;
            BlockHeader.BlockLength = (ushort) (ret.Count + 2);
            BlockHeader.BlockMajorVer = 1;
            BlockHeader.BlockMinorVer = 0;

            ret.InsertRange(0, BlockHeader.ToByteArray());

            return ret.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            BlockHeader = new ProfinetIoCmBlockHeader();
            offset += BlockHeader.FromByteArray(payload, offset);
            ApiRef = Interop.U32FromByteArray(payload.Skip(offset).Take(4).ToArray());
            Slot = Interop.U16FromByteArray(payload.Skip(offset + 4).Take(2).ToArray());
            Subslot = Interop.U16FromByteArray(payload.Skip(offset + 6).Take(2).ToArray());
            Channel = Interop.U16FromByteArray(payload.Skip(offset + 8).Take(2).ToArray());
            ChannelProperties = (ChannelPropertyFlags)Interop.U16FromByteArray(payload.Skip(offset + 10).Take(2).ToArray());
            UserStructID = Interop.U16FromByteArray(payload.Skip(offset + 12).Take(2).ToArray());
            offset += 14;
            UserData = payload.Skip(offset).Take(BlockHeader.BlockLength - 2 - (offset - start)).ToArray();
            offset += UserData.Length;
            return offset - start;
        }
    }
}
