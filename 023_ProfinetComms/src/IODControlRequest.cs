using System;
using System.Collections.Generic;
using System.Linq;
using BelneNo;

namespace ProfinetComms
{
    public class IODControlRequest : ProfinetIoCmBlock
    {
        public Guid ARUUID = Guid.NewGuid();
        public ushort SessionKey;
        public ControlCommandFlags ControlCommand;
        public ControlBlockPropertyFlags ControlBlockProperties;

        public override byte[] ToByteArray()
        {
            var ret = new List<byte>();

            ret.AddRange(new byte[2]);

            ret.AddRange(ARUUID.ToByteArray());

            ret.AddRange(Interop.ToByteArray(SessionKey));
            ret.AddRange(new byte[2]);
            ret.AddRange(Interop.ToByteArray((ushort) ControlCommand));
            ret.AddRange(Interop.ToByteArray((ushort) ControlBlockProperties));

            BlockHeader.BlockType = BlockTypes.IODControlReq;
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

            ARUUID = new Guid(payload.Skip(offset + 2).Take(16).ToArray());

            SessionKey = Interop.U16FromByteArray(payload.Skip(offset + 18).Take(2).ToArray());
            ControlCommand =
                (ControlCommandFlags) Interop.U16FromByteArray(payload.Skip(offset + 22).Take(2).ToArray());
            ControlBlockProperties =
                (ControlBlockPropertyFlags) Interop.U16FromByteArray(payload.Skip(offset + 24).Take(2).ToArray());
            offset += 26;
            return offset - start;
        }
    }
}
