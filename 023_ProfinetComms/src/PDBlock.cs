/*
 * Encodes and decodes the blocks used to check a port's neighbours and to check or adjust media
 * redundancy settings. Each block's ToByteArray builds its body, sets the block type and
 * BlockLength (body size plus two), and puts the header at the front. Each FromByteArray reads a
 * header and then the body, and returns the bytes it consumed so a caller can advance its offset.
 * Some blocks nest others: PDPortDataCheckRequest embeds a whole CheckPeersRequest, which holds
 * Peer entries, and the adjust request at version 1.1 embeds complete MrpInstanceDataAdjust
 * blocks, each with its own header. Peer is the only type here without a block header.
 */
using DceRpc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelneNo;

namespace ProfinetComms
{
    /// <summary>
    /// A neighbour entry, written as a one-byte length and the port name, the same for the chassis,
    /// then one zero byte.
    /// </summary>
    public class Peer : DceRpcPayload
    {
        public string PeerPortID;
        public string PeerChassisID;

        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();
            // Both identifiers are lowercased and capped at 240 bytes, so each length fits in the
            // single length byte; PeerPortID and PeerChassisID must be non-null.
            byte[] port = Encoding.UTF8.GetBytes(PeerPortID.ToLower());
            payload.Add((byte)(port.Length < 240 ? port.Length : 240));
            payload.AddRange(port.Length < 240 ? port : port.Take(240).ToArray());
            byte[] hostname = Encoding.UTF8.GetBytes(PeerChassisID.ToLower());
            payload.Add((byte)(hostname.Length < 240 ? hostname.Length : 240));
            payload.AddRange(hostname.Length < 240 ? hostname : hostname.Take(240).ToArray());
            // This trailing zero is written here and consumed by FromByteArray.
            payload.Add(0x00);
            return payload.ToArray();
        }


        /// <summary>
        /// Returns the count of bytes consumed, which is two length bytes plus both names and
        /// includes the trailing zero written by ToByteArray.
        /// </summary>
        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            int initOffset = offset;
            // Each name is read using its own length byte, so a port name of 8 bytes moves the
            // offset by 9 before the chassis length is read.
            byte nameLen = payload[offset];
            PeerPortID = Encoding.UTF8.GetString(payload.Skip(offset + 1).Take(nameLen).ToArray(), 0, nameLen);
            offset += nameLen + 1;

            nameLen = payload[offset];
            PeerChassisID = Encoding.UTF8.GetString(payload.Skip(offset + 1).Take(nameLen).ToArray(), 0, nameLen);
            offset += nameLen + 1;
            // Skip the trailing zero.
            offset++;

            return offset - initOffset;
        }
    }

    /// <summary>
    /// Holds a one-byte peer count followed by the Peer entries back to back, each sized by its own
    /// length bytes.
    /// </summary>
    public class CheckPeersRequest : ProfinetIoCmBlock
    {
        public Peer[] Peers = new Peer[0];

        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();

            // The count takes one byte, so it only carries counts up to 255.
            payload.Add((byte)Peers.Length);
            foreach (var peer in Peers)
                payload.AddRange(peer.ToByteArray());

            BlockHeader.BlockType = BlockTypes.CheckPeers;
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

            byte peerCount = payload[offset];
            offset++;

            Peers = new Peer[peerCount];
            for (int x = 0; x < peerCount; x++)
            {
                Peers[x] = new Peer();
                // Peers have variable length, so each one is parsed at the offset where the
                // previous one ended.
                offset += Peers[x].FromByteArray(payload, offset);
            }

            return offset - initOffset;
        }
    }

    /// <summary>
    /// A per-instance redundancy setting: one zero byte, the instance number, the domain UUID, the
    /// role, two zero bytes, then a one-byte length and a name capped at 240 bytes.
    /// </summary>
    public class MrpInstanceDataAdjust : ProfinetIoCmBlock
    {
        public byte MrpInstance;
        public Guid DomainUUID = Guid.NewGuid();
        public ushort MrpRole;
        public string MrpDomainName = "";

        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();

            payload.Add(0);
            payload.Add(MrpInstance);
            payload.AddRange(DomainUUID.ToByteArray());
            payload.AddRange(MrpRole.ToByteArray());
            payload.AddRange(new byte[2]);

            byte[] name = Encoding.UTF8.GetBytes(MrpDomainName);
            payload.Add((byte)(name.Length < 240 ? name.Length : 240));
            payload.AddRange(name.Length < 240 ? name : name.Take(240).ToArray());

            BlockHeader.BlockType = BlockTypes.MrpInstanceDataAdjust;
            // With an empty name the body is 23 bytes and BlockLength is 25.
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

            // Offset+0 is the zero byte written first, and offset+20 and +21 are the two zero
            // bytes after the role, so these are skipped; the name length sits at offset+22.
            MrpInstance = payload[offset + 1];
            DomainUUID = new Guid(payload.Skip(offset + 2).Take(16).ToArray());
            MrpRole = Interop.U16FromByteArray(payload.Skip(offset + 18).Take(2).ToArray());
            byte strLen = payload[offset + 22];
            offset += 23;
            MrpDomainName = Encoding.UTF8.GetString(payload, offset, strLen);
            offset += strLen;

            return offset - initOffset;
        }
    }

    /// <summary>
    /// The body is 22 bytes (two zero bytes, the domain UUID and a four-byte flags value), so
    /// BlockLength is 24.
    /// </summary>
    public class PDInterfaceMrpDataCheckRequest : ProfinetIoCmBlock
    {
        public Guid DomainUUID = Guid.NewGuid();
        public MrpCheckFlags Check;

        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();
            payload.AddRange(new byte[2]);
            payload.AddRange(DomainUUID.ToByteArray());
            payload.AddRange(((uint)Check).ToByteArray());

            BlockHeader.BlockType = BlockTypes.PDInterfaceMrpDataCheck;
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

            DomainUUID = new Guid(payload.Skip(offset + 2).Take(16).ToArray());
            Check = (MrpCheckFlags)Interop.U32FromByteArray(payload.Skip(offset + 18).Take(4).ToArray());

            offset += 2 + 16 + 4;

            return offset - initOffset;
        }
    }

    /// <summary>
    /// The body layout depends on the version already set in BlockHeader, and ToByteArray does not
    /// set it, so callers choose version 1.0 or 1.1 before serializing.
    /// </summary>
    public class PDInterfaceMrpDataAdjustRequest : ProfinetIoCmBlock
    {
        public Guid DomainUUID = Guid.NewGuid();
        public ushort MrpRole;
        public string MrpDomainName = "";

        public MrpInstanceDataAdjust[] MrpInstances = new MrpInstanceDataAdjust[0];

        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();

            // Version 1.0 carries one domain's settings inline, in the same order as
            // MrpInstanceDataAdjust except that the first two bytes are both zero.
            if(BlockHeader.BlockMajorVer == 1 && BlockHeader.BlockMinorVer == 0)
            {
                payload.AddRange(new byte[2]);
                payload.AddRange(DomainUUID.ToByteArray());
                payload.AddRange(MrpRole.ToByteArray());
                payload.AddRange(new byte[2]);

                byte[] name = Encoding.UTF8.GetBytes(MrpDomainName);
                payload.Add((byte)(name.Length < 240 ? name.Length : 240));
                payload.AddRange(name.Length < 240 ? name : name.Take(240).ToArray());
            }

            // Version 1.1 carries a zero byte, an instance count, then each instance as a complete
            // block; any other version leaves the body empty and BlockLength at 2.
            if(BlockHeader.BlockMajorVer == 1 && BlockHeader.BlockMinorVer == 1)
            {
                payload.Add(0x0);
                payload.Add((byte)MrpInstances.Length);
                foreach (var instance in MrpInstances)
                    payload.AddRange(instance.ToByteArray());
            }

            BlockHeader.BlockType = BlockTypes.PDInterfaceMrpDataAdjust;
            BlockHeader.BlockLength = (ushort)(payload.Count + 2);

            payload.InsertRange(0, BlockHeader.ToByteArray());

            return payload.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            int initOffset = offset;
            BlockHeader = new ProfinetIoCmBlockHeader();
            offset += BlockHeader.FromByteArray(payload, offset);

            // Parsing branches on the version just read from the header, mirroring the two layouts
            // written by ToByteArray.
            if (BlockHeader.BlockMajorVer == 1 && BlockHeader.BlockMinorVer == 0)
            {
                DomainUUID = new Guid(payload.Skip(offset + 2).Take(16).ToArray());
                MrpRole = Interop.U16FromByteArray(payload.Skip(offset + 18).Take(2).ToArray());
                byte strLen = payload[offset + 22];
                offset += 23;
                MrpDomainName = Encoding.UTF8.GetString(payload, offset, strLen);
                offset += strLen;
            }

            if (BlockHeader.BlockMajorVer == 1 && BlockHeader.BlockMinorVer == 1)
            {
                // Byte offset+0 is the zero byte; each instance parses its own header and reports
                // its full length.
                byte instanceCount = payload[offset + 1];
                offset += 2;

                MrpInstances = new MrpInstanceDataAdjust[instanceCount];
                for(int x=0; x<instanceCount; x++)
                {
                    MrpInstances[x] = new MrpInstanceDataAdjust();
                    offset += MrpInstances[x].FromByteArray(payload, offset);
                }
            }


            return offset - initOffset;
        }
    }

    /// <summary>
    /// The body is two zero bytes, slot, subslot, then a complete CheckPeersRequest block;
    /// CheckPeers must be set before ToByteArray is called.
    /// </summary>
    public class PDPortDataCheckRequest : ProfinetIoCmBlock
    {
        public ushort Slot;
        public ushort Subslot;
        public CheckPeersRequest CheckPeers;

        public override byte[] ToByteArray()
        {
            List<byte> payload = new List<byte>();
            payload.AddRange(new byte[2]);
            payload.AddRange(Slot.ToByteArray());
            payload.AddRange(Subslot.ToByteArray());
            payload.AddRange(CheckPeers.ToByteArray());

            BlockHeader.BlockType = BlockTypes.PDPortDataCheck;
            // With no peers the nested block is 7 bytes, so the body is 13 bytes and BlockLength
            // is 15.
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

            Slot = Interop.U16FromByteArray(payload.Skip(offset + 2).Take(2).ToArray());
            Subslot = Interop.U16FromByteArray(payload.Skip(offset + 4).Take(2).ToArray());
            // Skips the two zero bytes plus slot and subslot, landing on the nested block's
            // header.
            offset += 2 + 2 + 2;

            CheckPeers = new CheckPeersRequest();
            offset += CheckPeers.FromByteArray(payload, offset);

            return offset - initOffset;
        }
    }


}
