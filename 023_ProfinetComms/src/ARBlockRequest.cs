/*
 * Serializes and parses a fixed-layout block carrying connection parameters and a station name,
 * wrapped in the shared six-byte block header. ToByteArray builds the body first, then fills in
 * the header from the body size and puts it at the front. FromByteArray reads the header and then
 * each field at a fixed offset after it. Both methods use the same field order, so a block written
 * by one is read back by the other, except that the station name is lowercased on write.
 */
using DceRpc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelneNo;

namespace ProfinetComms
{
    public class ARBlockRequest : ProfinetIoCmBlock
    {
        private const int MaxProfinetNameLength = 240;
        /// <summary>
        /// Static, so one value is shared by every instance; NewARUUID and FromByteArray both
        /// replace it for all of them.
        /// </summary>
        public static Guid ARUUID = Guid.NewGuid();
        public ARTypes ARType;
        public ushort SessionKey;
        public byte[] InitiatorMac = new byte[6];
        public Guid InitiatorObjectUUID = Guid.NewGuid();
        public ARPropertyFlags ArProperties;
        public ushort ActivityTimeoutFactor;
        public ushort UdpRtPort;
        public string StationName = "";

        public void NewARUUID()
        {
            ARUUID = Guid.NewGuid();
        }

        /// <summary>
        /// Converts the ARBlockRequest message to a byte array.
        /// </summary>
        /// <returns>A byte array containing the ARBlockRequest data.</returns>
        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();

            payload.AddRange(((ushort)ARType).ToByteArray());
            payload.AddRange(ARUUID.ToByteArray());
            payload.AddRange(SessionKey.ToByteArray());
            payload.AddRange(InitiatorMac);
            payload.AddRange(InitiatorObjectUUID.ToByteArray());
            payload.AddRange(((uint)ArProperties).ToByteArray());
            payload.AddRange(ActivityTimeoutFactor.ToByteArray());
            payload.AddRange(UdpRtPort.ToByteArray());

            // The name is lowercased before encoding and cut to at most 240 bytes; a 300-byte name
            // is sent as length 240 plus its first 240 bytes.
            byte[] name = Encoding.UTF8.GetBytes(StationName.ToLower());
            payload.AddRange(((ushort)(name.Length < MaxProfinetNameLength ? name.Length : MaxProfinetNameLength)).ToByteArray());
            payload.AddRange(name.Length < MaxProfinetNameLength ? name : name.Take(MaxProfinetNameLength).ToArray());

            BlockHeader.BlockType = BlockTypes.ARBlockRequest;
            // The length counts the two version bytes plus the body, not the type and length
            // fields; with an empty name the body is 52 bytes, so BlockLength is 54.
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

            ARType = (ARTypes)Interop.U16FromByteArray(payload.Skip(offset).Take(2).ToArray());
            ARUUID = new System.Guid(payload.Skip(offset + 2).Take(16).ToArray());
            SessionKey = Interop.U16FromByteArray(payload.Skip(offset + 18).Take(2).ToArray());
            InitiatorMac = payload.Skip(offset + 20).Take(6).ToArray();
            InitiatorObjectUUID = new System.Guid(payload.Skip(offset + 26).Take(16).ToArray());
            ArProperties = (ARPropertyFlags)Interop.U32FromByteArray(payload.Skip(offset + 42).Take(4).ToArray());
            ActivityTimeoutFactor = Interop.U16FromByteArray(payload.Skip(offset + 46).Take(2).ToArray());
            UdpRtPort = Interop.U16FromByteArray(payload.Skip(offset + 48).Take(2).ToArray());
            ushort NameLength = Interop.U16FromByteArray(payload.Skip(offset + 50).Take(2).ToArray());
            // Skips the 52 fixed bytes read above, ending at the start of the name.
            offset += 2 + 16 + 2 + 6 + 16 + 4 + 2 + 2 + 2;
            StationName = Encoding.UTF8.GetString(payload, offset, NameLength);
            offset += (int)NameLength;

            return offset - initOffset;
        }
    }
}
