using System;
using System.Collections.Generic;
using System.Linq;
using BelneNo;

namespace ProfinetComms
{
    /// <summary>
    /// Write request header, laid out as IODReadRequest, followed by the record data it writes;
    /// the block length covers the header only.
    /// </summary>
    public class IODWriteRequest : ProfinetIoCmBlock
    {
        public Guid ARUUID = Guid.NewGuid();
        public ushort SequenceNumber;
        public uint ApiRef;
        public ushort Slot;
        public ushort Subslot;
        public ushort Index;

        public byte[] RecordData = new byte[0];

        public override byte[] ToByteArray()
        {
            var ret = new List<byte>();

            ret.AddRange(Interop.ToByteArray(SequenceNumber));
            ret.AddRange(ARUUID.ToByteArray());
            ret.AddRange(Interop.ToByteArray(ApiRef));
            ret.AddRange(Interop.ToByteArray(Slot));
            ret.AddRange(Interop.ToByteArray(Subslot));
            ret.AddRange(new byte[2]);
            ret.AddRange(Interop.ToByteArray(Index));
            ret.AddRange(Interop.ToByteArray((uint) RecordData.Length));
            ret.AddRange(new byte[24]);

            BlockHeader.BlockType = BlockTypes.IODWriteReqHeader;
            BlockHeader.BlockLength = (ushort) (ret.Count + 2);
            BlockHeader.BlockMajorVer = 1;
            BlockHeader.BlockMinorVer = 0;

            ret.InsertRange(0, BlockHeader.ToByteArray());
            ret.AddRange(RecordData);

            return ret.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            BlockHeader = new ProfinetIoCmBlockHeader();
            offset += BlockHeader.FromByteArray(payload, offset);
            SequenceNumber = Interop.U16FromByteArray(payload.Skip(offset).Take(2).ToArray());
            ARUUID = new Guid(payload.Skip(offset + 2).Take(16).ToArray());
            ApiRef = Interop.U32FromByteArray(payload.Skip(offset + 18).Take(4).ToArray());
            Slot = Interop.U16FromByteArray(payload.Skip(offset + 22).Take(2).ToArray());
            Subslot = Interop.U16FromByteArray(payload.Skip(offset + 24).Take(2).ToArray());
            Index = Interop.U16FromByteArray(payload.Skip(offset + 28).Take(2).ToArray());
            var recordDataLength = Interop.U32FromByteArray(payload.Skip(offset + 30).Take(4).ToArray());
            offset += 58;
            RecordData = payload.Skip(offset).Take((int) recordDataLength).ToArray();
            offset += RecordData.Length;
            return offset - start;
        }
    }

    /// <summary>
    /// Release request: the control block's layout under the release block type.
    /// </summary>
    public class IODReleaseRequest : IODControlRequest
    {
        public override byte[] ToByteArray()
        {
            var ret = base.ToByteArray();

            BlockHeader.BlockType = BlockTypes.IODReleaseReq;
            BlockHeader.ToByteArray().CopyTo(ret, 0);

            return ret;
        }
    }
}
