/*
 * Serializes and parses the fixed 28-byte body of a reply block that echoes the association type,
 * UUID and session key along with the responder's MAC and port, behind the shared block header.
 * ToByteArray fills in the header after the body is built and puts it at the front; FromByteArray
 * reads the header, then each field at a fixed offset.
 */
using DceRpc;
using System;
using System.Collections.Generic;
using System.Linq;
using BelneNo;

namespace ProfinetComms
{
    public class ARBlockResponse : ProfinetIoCmBlock
    {
        /// <summary>
        /// Static and separate from ARBlockRequest.ARUUID; each parse overwrites it for all
        /// instances of this class.
        /// </summary>
        public static Guid ARUUID = Guid.NewGuid();
        public ARTypes ARType;
        public ushort SessionKey;
        public byte[] ResponderMac = new byte[6];
        public ushort UdpRtPort;

        /// <summary>
        /// Converts the ARBlockResponse message to a byte array.
        /// </summary>
        /// <returns>A byte array containing the ARBlockResponse data.</returns>
        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();

            payload.AddRange(((ushort)ARType).ToByteArray());
            payload.AddRange(ARUUID.ToByteArray());
            payload.AddRange(SessionKey.ToByteArray());
            payload.AddRange(ResponderMac);
            payload.AddRange(UdpRtPort.ToByteArray());

            BlockHeader.BlockType = BlockTypes.ARBlockResponse;
            // The body is 28 bytes, so BlockLength is 30 and the whole block is 34 bytes.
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
            ResponderMac = payload.Skip(offset + 20).Take(6).ToArray();
            UdpRtPort = Interop.U16FromByteArray(payload.Skip(offset + 26).Take(2).ToArray());
            // Advances past the same 28 fixed bytes, so the returned count is 34.
            offset += 2 + 2 + 16 + 6 + 2;

            return offset - initOffset;
        }
    }
}
