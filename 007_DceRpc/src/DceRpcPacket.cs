/*
 * Models a DCE/RPC packet as an 80-byte header followed by an optional payload body. ToByteArray
 * writes the header fields in a fixed order, taking the fragment length from the serialized
 * payload, then appends the body. FromByteArray reads the same layout through GetDceRpcHeader and
 * hands the remaining bytes to the payload. Multi-byte integers pass through ReverseByteOrder in
 * both directions, and the enums name the single-byte header fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DceRpc
{
	// see 706 and ms-rpce

	public enum PacketTypes : byte
	{
		Request = 0,
		Ping = 1,
		Response = 2,
		Fault = 3,
		Working = 4,
		NoCall = 5,
		Reject = 6,
		Ack = 7,
		ClCancel = 8,
		FAck = 9,
		CancelAck = 10,
		Bind = 11,
		BindAck = 12,
		BindNak = 13,
		AlterContext = 14,
		AlterContextResponse = 15,
		ShutDown = 17,
		CoCancel = 18,
		Orphaned = 19
	}
	
	[Flags]
	public enum Flags1Bits : byte
	{
		Reserved1 = (1<<7),
		Broadcast = (1<<6),
		Idempotent = (1 << 5),
		Maybe = (1 << 4),
		NoFack = (1 << 3),
		Fragment = (1 << 2),
		LastFragment = (1 << 1), 
		Reserved2 = (1 << 0),
		None = 0
	}

	[Flags]
	public enum Flags2Bits : byte
	{
		Reserved7 = (1<<7),
		Reserved6 = (1<<6),
		Reserved5 = (1 << 5),
		Reserved4 = (1 << 4),
		Reserved3 = (1 << 3),
		Reserved2 = (1 << 2),
		CancelPending = (1 << 1),
		Reserved1 = (1 << 0),
		None = 0
	}

	/// <summary>
	/// Several names share a value (0 appears four times), so a byte cast back to this enum is just
	/// its number. The first representation byte packs the integer format (high nibble, so
	/// LittleEndian is 0x10) with the character format (low nibble), and the second byte holds the
	/// floating-point format.
	/// </summary>
	public enum DataRepresentations : byte
	{
		BigEndian = 0,
		LittleEndian = 16,
		Ascii = 0,
		EBCDIC = 1,
		IEEE = 0,
		VAX = 1,
		Cray = 2,
		IBM = 3,
		Unusued = 0
	}

	public enum AuthenticationProtocol : byte
	{
		None = 0,
		OsfDcePrivateKey = 1
	}

	public class DceRpcPacket
	{
		public DceRpcPacket(DceRpcPayload payload = null)
		{
			Version = 4;
			PacketType = PacketTypes.Request;
			Flags1 = Flags1Bits.None;
			Flags2 = Flags2Bits.None;
			// Four slots are kept, but ToByteArray writes and GetDceRpcHeader reads only the first
			// three, so the fourth never reaches the wire.
			DataRepresentation = new DataRepresentations[] { DataRepresentations.LittleEndian, DataRepresentations.BigEndian, DataRepresentations.BigEndian, DataRepresentations.BigEndian };
			SerialHigh = 0;

			// Field initializers run before the constructor body, so these all-zero GUIDs replace
			// the random ones assigned in the field declarations.
			ObjectUUID = new Guid();
			InterfaceUUID = new Guid();
			ActivityUUID = new Guid();
			ServerBootTime = 0;
			InterfaceVersion = 1;
			SequenceNum = 0;
			OperationNum = 0;
			InterfaceHint = 0xFFFF;
			ActivityHint = 0xFFFF;
			FragmentLen = 0;
			FragmentNum = 0;
			AuthProto = AuthenticationProtocol.None;
			SerialLow = 0;

			Payload = payload;
		}

		public byte Version;
		public PacketTypes PacketType;
		public Flags1Bits Flags1;
		public Flags2Bits Flags2;
		public DataRepresentations[] DataRepresentation;
		public byte SerialHigh;
		public Guid ObjectUUID = Guid.NewGuid();
		public Guid InterfaceUUID = Guid.NewGuid();
		public Guid ActivityUUID = Guid.NewGuid();
		public uint ServerBootTime;
		public uint InterfaceVersion;
		public uint SequenceNum;
		public UInt16 OperationNum;
		public UInt16 InterfaceHint;
		public UInt16 ActivityHint;
		public UInt16 FragmentLen;
		public UInt16 FragmentNum;
		public AuthenticationProtocol AuthProto;
		public byte SerialLow;

		public DceRpcPayload Payload = null;

		/// <summary>
		/// Writes the header in the offsets GetDceRpcHeader reads: single bytes at 0-7, the GUIDs
		/// at 8-55, three 32-bit values at 56-67, five 16-bit values at 68-77, and two bytes at
		/// 78-79. The payload is then appended. Serializing the payload before the length field
		/// lets the header carry its size, and FragmentLen is updated as a side effect.
		/// </summary>
		public virtual byte[] ToByteArray()
		{
            List<byte> resultBytes = new List<byte>();
			resultBytes.Add(Version);
			resultBytes.Add((byte)PacketType);
			resultBytes.Add((byte)Flags1);
			resultBytes.Add((byte)Flags2);
			resultBytes.Add((byte)DataRepresentation[0]);
			resultBytes.Add((byte)DataRepresentation[1]);
			resultBytes.Add((byte)DataRepresentation[2]);
			resultBytes.Add(SerialHigh);
			resultBytes.AddRange(ObjectUUID.ToByteArray());
			resultBytes.AddRange(InterfaceUUID.ToByteArray());
			resultBytes.AddRange(ActivityUUID.ToByteArray());
			resultBytes.AddRange(BelneNo.Interop.ToByteArray(BelneNo.Interop.ReverseByteOrder(ServerBootTime)));
			resultBytes.AddRange(BelneNo.Interop.ToByteArray(BelneNo.Interop.ReverseByteOrder(InterfaceVersion)));
			resultBytes.AddRange(BelneNo.Interop.ToByteArray(BelneNo.Interop.ReverseByteOrder(SequenceNum)));
			resultBytes.AddRange(BelneNo.Interop.ToByteArray(BelneNo.Interop.ReverseByteOrder(OperationNum)));
			resultBytes.AddRange(BelneNo.Interop.ToByteArray(BelneNo.Interop.ReverseByteOrder(InterfaceHint)));
			resultBytes.AddRange(BelneNo.Interop.ToByteArray(BelneNo.Interop.ReverseByteOrder(ActivityHint)));

            var payloadBuf = Payload?.ToByteArray() ?? new byte[] { };
			// The cast keeps only the low 16 bits, so a 70000-byte payload is recorded as 4464. A
			// null Payload gives 0.
			FragmentLen = (UInt16)payloadBuf.Length;
			resultBytes.AddRange(BelneNo.Interop.ToByteArray(BelneNo.Interop.ReverseByteOrder((UInt16)payloadBuf.Length)));

			resultBytes.AddRange(BelneNo.Interop.ToByteArray(BelneNo.Interop.ReverseByteOrder(FragmentNum)));
			resultBytes.Add((byte)AuthProto);
			resultBytes.Add(SerialLow);

			resultBytes.AddRange(payloadBuf);

			return resultBytes.ToArray();
		}

		/// <summary>
		/// Fills every header field from the 80 bytes starting at offset and always returns 80. The
		/// len parameter is not used. DataRepresentation must already hold at least three elements,
		/// which the constructor provides.
		/// </summary>
		protected int GetDceRpcHeader(byte[] payload, int offset, int len)
		{
			var origOffset = offset;

			if (payload == null)
				throw new ArgumentNullException(nameof(payload));
			// Comparing Length - offset against 80, instead of computing offset + 80, cannot
			// overflow. A negative offset is rejected before any indexing.
			if (offset < 0 || payload.Length - offset < 80)
				throw new ArgumentException("Buffer is too short for a DCE/RPC header", nameof(payload));
			
			Version = payload[offset + 0];
			PacketType = (PacketTypes)payload[offset + 1];
			Flags1 = (Flags1Bits)payload[offset + 2];
			Flags2 = (Flags2Bits)payload[offset + 3];
			DataRepresentation[0] = (DataRepresentations)payload[offset + 4];
			DataRepresentation[1] = (DataRepresentations)payload[offset + 5];
			DataRepresentation[2] = (DataRepresentations)payload[offset + 6];
			SerialHigh = payload[offset + 7];
			ObjectUUID = new Guid(payload.Skip(offset + 8).Take(16).ToArray());
			InterfaceUUID = new Guid(payload.Skip(offset + 24).Take(16).ToArray());
			ActivityUUID = new Guid(payload.Skip(offset + 40).Take(16).ToArray());
			ServerBootTime = BelneNo.Interop.ReverseByteOrder((BelneNo.Interop.U32FromByteArray(payload.Skip(offset + 56).Take(4).ToArray())));
			InterfaceVersion = BelneNo.Interop.ReverseByteOrder((BelneNo.Interop.U32FromByteArray(payload.Skip(offset + 60).Take(4).ToArray())));
			SequenceNum = BelneNo.Interop.ReverseByteOrder((BelneNo.Interop.U32FromByteArray(payload.Skip(offset + 64).Take(4).ToArray())));
			OperationNum = BelneNo.Interop.ReverseByteOrder((BelneNo.Interop.U16FromByteArray(payload.Skip(offset + 68).Take(2).ToArray())));
			InterfaceHint = BelneNo.Interop.ReverseByteOrder((BelneNo.Interop.U16FromByteArray(payload.Skip(offset + 70).Take(2).ToArray())));
			ActivityHint = BelneNo.Interop.ReverseByteOrder((BelneNo.Interop.U16FromByteArray(payload.Skip(offset + 72).Take(2).ToArray())));
			FragmentLen = BelneNo.Interop.ReverseByteOrder((BelneNo.Interop.U16FromByteArray(payload.Skip(offset + 74).Take(2).ToArray())));
			FragmentNum = BelneNo.Interop.ReverseByteOrder((BelneNo.Interop.U16FromByteArray(payload.Skip(offset + 76).Take(2).ToArray())));
			AuthProto = (AuthenticationProtocol)payload[offset + 78];
			SerialLow = payload[offset + 79];

			offset += 80; //i know DCE/RPC is at least 80 bytes in length 

			return offset - origOffset;
		}

		/// <summary>
		/// Reads the header, then lets Payload parse FragmentLen bytes starting right after it. It
		/// returns 80 plus whatever the payload reports consuming. For example, with offset 10 the
		/// header covers bytes 10-89 and the payload starts at 90. With a null Payload the body is
		/// skipped and 80 is returned whatever FragmentLen says; len is unused.
		/// </summary>
		public virtual int FromByteArray(byte[] payload, int offset, int len)
		{
			var origOffset = offset;

			offset += GetDceRpcHeader(payload, offset, 0);

			if (Payload != null && FragmentLen > payload.Length - offset)
				throw new ArgumentException("Fragment length exceeds the buffer", nameof(payload));

			offset += Payload?.FromByteArray(payload, offset, FragmentLen) ?? 0;

			return offset - origOffset;
		}
	}
}
