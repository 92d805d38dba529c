using System;
using System.Collections.Generic;
using System.Linq;
using static BelneNo.Interop;
using Bit = System.Boolean;
using U8 = System.Byte;
using S8 = System.SByte;
using U16 = System.UInt16;
using S16 = System.Int16;
using U32 = System.UInt32;
using S32 = System.Int32;
using U64 = System.UInt64;
using S64 = System.Int64;
using F32 = System.Single;
using F64 = System.Double;
using String = System.String;
using BelneNo;

namespace cip_rw
{
	public class cip
	{
		/// <summary>
		/// 44818 is the registered EtherNet/IP port, used when no usable port is given.
		/// </summary>
		private const int default_port = 44818;

		public const UInt16 cip_NOP                           = 0x0000;
		public const UInt16 cip_ListServices                  = 0x0004;
		public const UInt16 cip_ListIdentity                  = 0x0063;
		public const UInt16 cip_ListInterfaces                = 0x0064;
		public const UInt16 cip_RegisterSession               = 0x0065;
		public const UInt16 cip_UnRegisterSession             = 0x0066;
		public const UInt16 cip_SendRRData                    = 0x006F;
		public const UInt16 cip_SendUnitData                  = 0x0070;
		public const UInt16 cip_IndicateStatus                = 0x0072;
		public const UInt16 cip_Cancel                        = 0x0073;

		/// <summary>
		/// Values of the status field in the encapsulation header.
		/// </summary>
		public const UInt16 cip_err_Success                   = 0x0000;
		public const UInt16 cip_err_InvalidCommand            = 0x0001;
		public const UInt16 cip_err_NotEnoughMemory           = 0x0002;
		public const UInt16 cip_err_BadData                   = 0x0003;
		public const UInt16 cip_err_InvalidSessionHandle      = 0x0064;
		public const UInt16 cip_err_InvalidLength             = 0x0065;
		public const UInt16 cip_err_UnsupportedProtocolRevision = 0x0069;

		/// <summary>
		/// Return codes of the Send/Receive methods. Encapsulation status errors are reported
		/// separately as status + 0x8000.
		/// </summary>
		public const Int32 cip_class_no_errors                = 0x0;
		public const Int32 cip_class_null_stream              = 0x1;
		public const Int32 cip_class_ro_stream                = 0x2;
		public const Int32 cip_class_wo_stream                = 0x3;
		public const Int32 cip_class_bad_packet               = 0x4;
		public const Int32 cip_class_exception                = 0x5;
		public const Int32 cip_class_bad_identity_list        = 0x6;
		public const Int32 cip_class_bad_interface_list       = 0x7;
		public const Int32 cip_class_unable_to_register       = 0x8;
		public const Int32 cip_class_bad_service_list         = 0x9;

		public const Int32 cip_path_segment_error             = 0x04;
		public const Int32 cip_object_doesnt_exist            = 0x16;

		public enum CipElementaryDataType : UInt16
		{
			Bool = 0xC1,
			SInt = 0xC2,
			Int = 0xC3,
			DInt = 0xC4,
			LInt = 0xC5,
			USInt = 0xC6,
			UInt = 0xC7,
			UDInt = 0xC8,
			ULInt = 0xC9,
			Real = 0xCA,
			LReal = 0xCB,
			STime = 0xCC,
			Date = 0xCD,
			TimeOfDay = 0xCE,
			DateTime = 0xCF,
			String = 0xD0,
			Byte = 0xD1,
			Word = 0xD2,
			DWord = 0xD3,
			LWord = 0xD4,
			Ucs2String = 0xD5,
			FTime = 0xD6,
			LTime = 0xD7,
			ITime = 0xD8,
			MultiByteCharString = 0xD9,
			PascalString = 0xDA,
			Time = 0xDB,
			CipPathSegment = 0xDC,
			EngineeringUnit = 0xDD,
			Utf8String = 0xDE,
		}

		public static byte[] name_request = new byte[] {
			0x02, 0x00,
			0x00, 0x00,
			0x00, 0x00,
			0xB2, 0x00,
			0x14, 0x00,
			0x52, 0x02, 0x20, 0x06, 0x24, 0x01, 0x06, 0x9A, 0x06, 0x00, 0x01, 0x02, 0x20, 0x64, 0x24, 0x01, 0x01, 0x00, 0x01, 0x00
		};

		public const UInt32 cip_opt_default = 0x00000000;

		public const UInt32 cip_interface_cip = 0x00000000;

		public const UInt16 cip_capability_cip_over_tcp = 0x0010;
		public const UInt16 cip_capability_class_0_or_1_udp = 0x0100;

		/// <summary>
		/// 0x18 = 24 bytes is the encapsulation header: command 2, length 2, handle 4, status 4,
		/// context 8, options 4. The same constant is used elsewhere as a shift count of 24 to
		/// place the top byte of a 32-bit value.
		/// </summary>
		public const Int32 cip_min_packet_length = 0x18;

		public const UInt16 cip_data_empty = 0x0000;
		public const UInt16 cip_data_RegisterSession = 0x0004;

		public const UInt16 cip_status_OK = (UInt16)0x0000;

		public const UInt16 cip_type_null_address = 0x0000;
		public const UInt16 cip_type_identity = 0x000C;
		public const UInt16 cip_type_connected_address = 0x00A1;
		public const UInt16 cip_type_connected_transport_packet = 0x00B1;
		public const UInt16 cip_type_unconnected_message = 0x00B2;
		public const UInt16 cip_type_service = 0x0100;
		public const UInt16 cip_type_socket_org_to_tgt = 0x8000;
		public const UInt16 cip_type_socket_tgt_to_org = 0x8001;
		public const UInt16 cip_type_seq_addr_item = 0x8002;

		public struct CipServiceCodes
		{
			public const byte 
				GetAttributeAll = 0x01,
				SetAttributeAll = 0x02,
				GetAttributeList = 0x03,
				SetAttributeList = 0x04,
				Reset = 0x05,
				Start = 0x06,
				Stop = 0x07,
				Create = 0x08,
				Delete = 0x09,
				MultipleServicePacket = 0x0A,
				ApplyAttributes = 0x0D,
				GetAttributeSingle = 0x0E,
				SetAttributeSingle = 0x10,
				FindNextObjectInstance = 0x11,
				Restore = 0x15,
				Save = 0x16,
				NoOperation = 0x17,
				GetMember = 0x18,
				SetMember = 0x19,
				InsertMember = 0x1A,
				RemoveMember = 0x1B,
				GroupSync = 0x1C,
				ForwardClose = 0x4E,
				ReadTag = 0x4C,
				WriteTag = 0x4D,
				UnconnectedSend = 0x52,
				ForwardOpen = 0x54,
				GetConnectionOwner = 0x5A;
		}

		// Outgoing to target
		public BelneNo.Interop.PCLSocket  client = null;
		public BelneNo.Interop.PCLSocket  uclient = null;
		public BelneNo.Interop.IPEndPoint ep = null;
		/// <summary>
		/// Filled from a successful RegisterSession reply and placed in every later header.
		/// </summary>
		public U32 session_handle = 0;
		/// <summary>
		/// Incremented before every request, so each header carries a new context value.
		/// </summary>
		public U64 transID = 0;
		public Exception ex = null;
		/// <summary>
		/// ReceivePacket replaces this buffer on every call. UReceivePacket replaces it with
		/// whatever the socket returns.
		/// </summary>
		public byte[] packet_buffer = new byte[65535];

		// Incoming
		public ListIdentityResponse   id_list = null;
		public ListInterfaceResponse  if_list = null;
		public ListServiceResponse    srv_list = null;
		public List<byte> recv_packet = null;

		/// <summary>
		/// Read cursor shared by the list parsers. Each list parser resets it to 24 and each item
		/// parser advances it.
		/// </summary>
		public Int32 dp = 0;

		public BelneNo.DebugOut Dbg = new BelneNo.DebugOut("cip_rw");

		public void connect(String address, String port) {
			try {
				Int32 p;
				// An empty address leaves client null, so every later TCP call returns
				// cip_class_null_stream.
				if (address == "")
				{
					client = null;
					return;
				}
				if (port == "")
				{
					p = default_port;
				}
				else
				{
					// An empty, unparsable or zero port falls back to 44818. The socket gets p cut
					// to 16 bits, e.g. 70000 becomes 4464, while ep keeps the full value.
					if(!int.TryParse(port, out p))
					{
						p = default_port;
					}
					if (p == 0)
					{
						p = default_port;
					}
				}

				client = new PCLSocket();
				client.Options = PCLSocket.SocketOptions.ReadCached | PCLSocket.SocketOptions.WriteSerialized;
				client.Open(address, (ushort)p);

				uclient = new PCLSocket();
				uclient.Options = PCLSocket.SocketOptions.NoDelay;

				ep = new IPEndPoint(address, p);

				// The UDP socket binds to any local address on a system-chosen port. It serves
				// ListIdentity, which is sent with USendPacket.
				uclient.Bind(new IPEndPoint("0.0.0.0", 0));
			}
			catch (Exception e) {
				// On failure both sockets are dropped and the exception is kept in ex for the
				// caller to inspect.
				ex = e;
				client = null;
				uclient = null;
			}
		}

		public void disconnect() {
			if (client != null) {
				// UnRegisterSession goes out over client, so it must be sent before the socket is
				// closed.
				TxUnRegisterSession();
				client.Close();
				client = null;
			}
			if (uclient != null) {
				uclient.Close();
				uclient = null;
			}
		}

		public List<byte> encapsulate_packet(List<byte> header, List<byte> data) {
			try {
				if (data == null) data = new List<byte>();
				// 65511 is 65535 minus the 24-byte header, so the joined packet never exceeds the
				// 65535 limit that SendPacket checks.
				if (data.Count > 65511) {
					return null;
				}
				// The header must be exactly 24 bytes, as produced by encode_header. A null return
				// makes SendPacket throw on packet.Count inside its try, so it reports
				// cip_class_exception.
				if (header.Count != cip_min_packet_length) {
					return null;
				}
				List<byte> ret = new List<byte>();

				ret.AddRange(header.ToArray());
				if (data.Count > 0) ret.AddRange(data.ToArray());

				return ret;
			}
			catch {
				return null;
			}
		}

		public PacketHeader generate_header(UInt16 command, UInt16 length, UInt32 handle, UInt32 status, UInt64 txid, UInt32 flags) {
			PacketHeader ret = new PacketHeader();

			ret.command = command;
			ret.length = length;
			ret.handle = handle;
			ret.status = status;
			ret.context = txid;
			ret.options = flags;

			return ret;
		}

		public List<byte> encode_header(PacketHeader header) {
			List<byte> ret = new List<byte>();

			Union_Generic val = new Union_Generic();
			val.u16 = header.command;
			// Fields are emitted in wire order, y0 first. decode_header reads the first byte of
			// each field as its lowest byte, so the two agree only while y0 is the least
			// significant byte.
			ret.AddRange(new byte[] { val.y0, val.y1 });
			val.u16 = header.length;
			ret.AddRange(new byte[] { val.y0, val.y1 });
			val.u32 = header.handle;
			ret.AddRange(new byte[] { val.y0, val.y1, val.y2, val.y3 });
			val.u32 = header.status;
			ret.AddRange(new byte[] { val.y0, val.y1, val.y2, val.y3 });
			val.u64 = header.context;
			ret.AddRange(new byte[] { val.y0, val.y1, val.y2, val.y3, val.y4, val.y5, val.y6, val.y7 });
			val.u32 = header.options;
			ret.AddRange(new byte[] { val.y0, val.y1, val.y2, val.y3 });

			return ret;
		}

		public PacketHeader decode_header(byte[] header) {
			if (header == null) return null;
			if (header.Length < cip_min_packet_length) return null;
			PacketHeader ret = new PacketHeader();

			ret.command = (UInt16)(header[0] + (header[1] << 8));
			ret.length = (UInt16)(header[2] + (header[3] << 8));
			// Shifting by cip_min_packet_length (24) puts byte 7 in the top eight bits of the
			// handle.
			ret.handle = (UInt32)(header[4] + (header[5] << 8) + (header[6] << 16) + (header[7] << cip_min_packet_length));
			ret.status = (UInt32)(header[8] + (header[9] << 8) + (header[10] << 16) + (header[11] << cip_min_packet_length));
			ret.context = (UInt64)(header[12] + (header[13] << 8) + (header[14] << 16) + (header[15] << cip_min_packet_length) + header[16] + (header[17] << 8) + (header[18] << 16) + (header[19] << cip_min_packet_length));
			// cip_object_doesnt_exist is 0x16, so this reads header byte 22.
			ret.options= (UInt32)(header[20] + (header[21] << 8) + (header[cip_object_doesnt_exist] << 16) + (header[23] << cip_min_packet_length));

			return ret;
		}

		public Int32 SendPacket(List<byte> packet) {
			try {
				if (client == null) {
					return cip_class_null_stream;
				}
				if (!client.CanWrite()) {
					return cip_class_ro_stream;
				}
				// Packets must hold at least a full header and fit in the 65535-byte buffer used
				// on receive.
				if (packet.Count < cip_min_packet_length || packet.Count > 65535) return cip_class_bad_packet;
				client.Write(packet.ToArray(), 0, packet.Count);

				return cip_class_no_errors;
			}
			catch (Exception x) {
				ex = x;
				return cip_class_exception;
			}
		}

		public Int32 ReceivePacket() {
			Int32 r = 0;
			try {
				if (client == null) return cip_class_null_stream;
				if (!client.CanRead()) return cip_class_wo_stream;

				packet_buffer = new byte[65535];
				// Only one Read is made. Bytes of the reply that this read does not return are not
				// fetched here.
				r = client.Read(packet_buffer, 0, 65535);

				if (r < cip_min_packet_length) {
					return cip_class_bad_packet;
				}

				PacketHeader header = decode_header(packet_buffer);

				switch (header.command) {

					case cip_ListIdentity:
						UGetCipIdentityItemList();
						// Encapsulation status errors are returned as status + 0x8000 so they
						// cannot collide with the cip_class_* codes, e.g. an invalid session
						// handle (0x64) comes back as 0x8064. The list is parsed before the status
						// is checked, so it is overwritten even on error.
						if (header.status != cip_err_Success) return (Int32)header.status + 0x8000;
						if (id_list == null) return cip_class_bad_identity_list;
						return cip_class_no_errors;

					case cip_ListInterfaces:
						UGetCipInterfaceItemList();
						if (header.status != cip_err_Success) return (Int32)header.status + 0x8000;
						if (if_list == null) return cip_class_bad_interface_list;
						return cip_class_no_errors;

					case cip_RegisterSession:
						// RegisterSession replies carry 4 data bytes, so anything shorter than 28
						// bytes is rejected before the handle is stored.
						if (r < cip_min_packet_length + 4) return cip_class_bad_packet;
						if (header.status != cip_err_Success) return cip_class_unable_to_register;
						session_handle = header.handle;
						return cip_class_no_errors;

					case cip_ListServices:
						UGetCipServiceItemList();
						if (header.status != cip_err_Success) return (Int32)header.status + 0x8000;
						if (srv_list == null) return cip_class_bad_service_list;
						return cip_class_no_errors;

					case cip_SendRRData:
						if (r < cip_min_packet_length + 6) return cip_class_bad_packet;
						// A SendRRData reply carries a 4-byte interface handle and a 2-byte
						// timeout before its items, so 24 + 6 = 30 bytes is the minimum.
						// recv_packet gets only what follows, e.g. a length of 30 copies 24 bytes
						// starting at buffer offset 30.
						if (cip_min_packet_length + header.length > r) return cip_class_bad_packet;
						// recv_packet stays null when the reply has no item data (length 6 or
						// less). Callers test for null before indexing.
						recv_packet = null;
						if (header.length > 6)
						{
							recv_packet = new List<byte>();
							for (Int32 j = 0; j < header.length - 6; j++) recv_packet.Add(packet_buffer[j + cip_min_packet_length + 6]);
						}
						return cip_class_no_errors;

					default:
						if (header.status != cip_err_Success) return (Int32)header.status + 0x8000;
						// An unexpected command with a success status is still treated as a bad
						// packet.
						return cip_class_bad_packet;
				}
			}
			catch (Exception x) {
				ex = x;
				return cip_class_exception;
			}
		}

		public Int32 USendPacket(List<byte> packet) {
			try {
				if (uclient == null) return cip_class_null_stream;
				if (packet.Count < cip_min_packet_length || packet.Count > 65535) return cip_class_bad_packet;
				uclient.Send(packet.ToArray(), 0, packet.Count, ep);

				return cip_class_no_errors;
			}
			catch (Exception x) {
				ex = x;
				return cip_class_exception;
			}
		}

		public Int32 UReceivePacket() {
			try {
				if (uclient == null) return cip_class_null_stream;

				packet_buffer = uclient.Receive(ep);

				// A reply shorter than 24 bytes makes decode_header return null. The switch then
				// throws and this returns cip_class_exception.
				PacketHeader header = decode_header(packet_buffer);

				switch (header.command) {

					case cip_ListIdentity:
						UGetCipIdentityItemList();
						if (header.status != cip_err_Success) return (Int32)header.status + 0x8000;
						if (id_list == null) return cip_class_bad_identity_list;
						return cip_class_no_errors;

					case cip_ListInterfaces:
						UGetCipInterfaceItemList();
						if (header.status != cip_err_Success) return (Int32)header.status + 0x8000;
						if (if_list == null) return cip_class_bad_interface_list;
						return cip_class_no_errors;

					case cip_RegisterSession:
						if (packet_buffer.Length < cip_min_packet_length + 4) return cip_class_bad_packet;
						if (header.status != cip_err_Success) return cip_class_unable_to_register;
						session_handle = header.handle;
						return cip_class_no_errors;

					case cip_ListServices:
						UGetCipServiceItemList();
						if (header.status != cip_err_Success) return (Int32)header.status + 0x8000;
						if (srv_list == null) return cip_class_bad_service_list;
						return cip_class_no_errors;

					case cip_SendRRData:
						if (packet_buffer.Length < cip_min_packet_length + 4) return cip_class_bad_packet;
						if (header.length > 4)
						{
							if (packet_buffer.Length < cip_min_packet_length + header.length) return cip_class_bad_packet;
							recv_packet = new List<byte>();
							for (Int32 j = 0; j < header.length - 4; j++) recv_packet.Add(packet_buffer[j + cip_min_packet_length + 4]);
						}
						return cip_class_no_errors;

					default:
						if (header.status != cip_err_Success) return (Int32)header.status + 0x8000;
						return cip_class_bad_packet;
				}
			}
			catch (Exception x) {
				ex = x;
				return cip_class_exception;
			}
		}

		public Int32 TxNOP() {
			transID++;
			return SendPacket(encapsulate_packet(encode_header(generate_header(cip_NOP, 0, session_handle, 0, transID, 0)), null));
		}

		public Int32 TxListIdentity() {
			transID++;
			return USendPacket(encapsulate_packet(encode_header(generate_header(cip_ListIdentity, 0, session_handle, 0, transID, 0)), null));
		}

		public Int32 TxListInterfaces() {
			transID++;
			return SendPacket(encapsulate_packet(encode_header(generate_header(cip_ListInterfaces, 0, session_handle, 0, transID, 0)), null));
		}

		public Int32 TxRegisterSession() {
			transID++;
			List<byte> data = new List<byte>();
			// Data is protocol version 1 followed by option flags 0, each two bytes little-endian.
			// The length argument of 4 must match.
			data.Add(0x01);
			data.Add(0x00);
			data.Add(0x00);
			data.Add(0x00);
			return SendPacket(encapsulate_packet(encode_header(generate_header(cip_RegisterSession, 4, session_handle, 0, transID, 0)), data));
		}

		public Int32 TxUnRegisterSession() {
			transID++;
			return SendPacket(encapsulate_packet(encode_header(generate_header(cip_UnRegisterSession, 0, session_handle, 0, transID, 0)), null));
		}

		public Int32 TxListServices() {
			transID++;
			return SendPacket(encapsulate_packet(encode_header(generate_header(cip_ListServices, 0, session_handle, 0, transID, 0)), null));
		}

		public Int32 TxSendRRData(UInt32 iface, UInt16 timeout, List<byte> packet) {
			transID++;
			List<byte> data = new List<byte>();
			data.Add((byte)((iface & 0x000000FF) >> 0));
			data.Add((byte)((iface & 0x0000FF00) >> 8));
			data.Add((byte)((iface & 0x00FF0000) >> 16));
			// A shift of 24 takes the top byte of iface.
			data.Add((byte)((iface & 0xFF000000) >> cip_min_packet_length));
			data.Add((byte)((timeout & 0x00FF) >> 0));
			data.Add((byte)((timeout & 0xFF00) >> 8));
			data.AddRange(packet.ToArray());
			// Length is data.Count cut to 16 bits. Packets over 65511 data bytes are refused by
			// encapsulate_packet.
			return SendPacket(encapsulate_packet(encode_header(generate_header(cip_SendRRData, (UInt16)data.Count, session_handle, 0, transID, 0)), data));
		}

		public Int32 TxSendUnitData(UInt32 iface, UInt16 timeout, List<byte> packet) {
			transID++;
			List<byte> data = new List<byte>();
			data.Add(0x00);
			data.Add(0x00);
			data.Add(0x00);
			data.Add(0x00);
			data.Add(0x00);
			data.Add(0x00);
			data.AddRange(packet.ToArray());
			return SendPacket(encapsulate_packet(encode_header(generate_header(cip_SendUnitData, (UInt16)data.Count, session_handle, 0, transID, 0)), data));
		}

		public void UGetCipIdentityItemList() {

			dp = cip_min_packet_length;
			UInt16 Count = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
			dp += 2;
			// A count of 0 leaves the list null, which ReceivePacket reports as a bad list.
			if (Count < 1) {
				id_list = null;
				return;
			}
			id_list = new ListIdentityResponse();
			id_list.count = Count;
			for (Int32 i = 0; i < Count; i++) {
				CipIdentityItem qwe = this.UGetCipIdentityItem();
				// One unreadable item discards the whole list rather than keeping a partial one.
				if (qwe == null) {
					id_list = null;
					return;
				}
				id_list.items.Add(qwe);
			}
		}

		public CipIdentityItem UGetCipIdentityItem() {
			try {
				CipIdentityItem ret = new CipIdentityItem();
				ret.typecode = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.length = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.protocol_version = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.socket.family = (Int16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.socket.port = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.socket.address = (UInt32)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8) + (packet_buffer[dp + 2] << 16) + (packet_buffer[dp + 3] << cip_min_packet_length));
				dp += 4;
				// Skips the 8 padding bytes that end the socket address.
				dp += 8;
				ret.vendor_id = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.device_type = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.product_code = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.revision = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.status = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.serial = (UInt32)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8) + (packet_buffer[dp + 2] << 16) + (packet_buffer[dp + 3] << cip_min_packet_length));
				dp += 4;
				dp++;
				for (int i = dp; i < ret.length + 29; i++) {
					ret.name += Convert.ToChar(packet_buffer[i]);
					dp++;
				}
				ret.state = packet_buffer[dp];
				dp++;

				return ret;
			}
			catch (Exception ev) {
				ex = ev;
				return null;
			}
		}

		public void UGetCipInterfaceItemList() {

			dp = cip_min_packet_length;
			UInt16 Count = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
			dp += 2;
			if (Count < 1) {
				if_list = null;
				return;
			}
			if_list = new ListInterfaceResponse();
			if_list.count = Count;
			for (Int32 i = 0; i < Count; i++) {
				CipInterfaceItem qwe = this.UGetCipInterfaceItem();
				if (qwe == null) {
					if_list = null;
					return;
				}
				if_list.items.Add(qwe);
			}
		}

		public CipInterfaceItem UGetCipInterfaceItem() {
			try {
				CipInterfaceItem ret = new CipInterfaceItem();
				ret.typecode = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.length = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.protocol_version = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.socket.family = (Int16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.socket.port = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.socket.address = (UInt32)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8) + (packet_buffer[dp + 2] << 16) + (packet_buffer[dp + 3] << cip_min_packet_length));
				dp += 4;
				dp += 8;
				ret.vendor_id = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.device_type = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.product_code = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.revision = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.status = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.serial = (UInt32)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8) + (packet_buffer[dp + 2] << 16) + (packet_buffer[dp + 3] << cip_min_packet_length));
				dp += 4;
				for (int i = dp + 1; i < ret.length + 29; i++) {
					ret.data.Add(packet_buffer[i]);
					dp++;
				}
				ret.state = packet_buffer[dp];
				dp++;

				return ret;
			}
			catch {
				return null;
			}
		}

		public void UGetCipServiceItemList() {

			dp = cip_min_packet_length;
			UInt16 Count = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
			dp += 2;
			if (Count < 1) {
				srv_list = null;
				return;
			}
			srv_list = new ListServiceResponse();
			srv_list.count = Count;
			for (Int32 i = 0; i < Count; i++) {
				CipServiceItem qwe = UGetCipServiceItem();
				if (qwe == null) {
					srv_list = null;
					return;
				}
				srv_list.items.Add(qwe);
			}
		}

		public CipServiceItem UGetCipServiceItem() {
			try {
				CipServiceItem ret = new CipServiceItem();
				ret.typecode = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.length = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.protocol_version = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				ret.capability_flags = (UInt16)(packet_buffer[dp] + (packet_buffer[dp + 1] << 8));
				dp += 2;
				// The service name is a fixed 16-byte field, read without stopping at a zero byte.
				for (int i = 0; i < 16; i++) {
					ret.name += Convert.ToChar(packet_buffer[i + dp]);
				}
				dp += 16;
				return ret;
			}
			catch {
				return null;
			}
		}
		
		public UInt64 ReadTag(List<byte> path)
		{
			Union_Generic ret = new Union_Generic();
			UnconnectedReadData(path.ToArray(), CipServiceCodes.ReadTag, new Union_Generic[] { ret });
			return ret.u64;
		}

		public void UnconnectedReadData(byte[] path, byte ServiceCode, Union_Generic[] buffers) 
		{
			if (path == null) { return; }
			
			List<byte> pp = new List<byte>();
			List<byte> packet = new List<byte>();
			packet.Add(0x02); packet.Add(0x00);
			packet.Add(0x00); packet.Add(0x00);
			packet.Add(0x00); packet.Add(0x00);
			packet.Add(0xB2); packet.Add(0x00);
			pp.Add(ServiceCode);
			// The path size is a count of 16-bit words, so path must have an even length.
			// parse_symbol pads odd-length names for this reason.
			pp.Add((byte)(path.Length / 2));
			pp.AddRange(path);
			pp.Add(0x01); pp.Add(0x00);

			UInt16 U16;
			List<byte> pr = new List<byte>();
			pr.Add(0x52); pr.Add(0x02); pr.Add(0x20); pr.Add(0x06); pr.Add(0x24); pr.Add(0x01); pr.Add(0x05); pr.Add(0x9D);
			UInt16 x = (UInt16)pp.Count;
			pr.Add((byte)((x & 0x00FF) >> 0));
			pr.Add((byte)((x & 0xFF00) >> 8));
			// The 4 added bytes are the trailer appended after pp. Example: a 10-byte path gives
			// pp = 1 + 1 + 10 + 2 = 14 and pr = 10, so 28 is written.
			U16 = (UInt16)(pr.Count + pp.Count + 4);
			Union_Generic val = new Union_Generic();
			val.u16 = U16;
			packet.Add(val.y0);
			packet.Add(val.y1);
			packet.AddRange(pr.ToArray());
			packet.AddRange(pp.ToArray());
			packet.AddRange(new byte[] { 0x01, 0x00, 0x01, 0x00 });
			
			TxSendRRData(0, 1, packet);
			if (ReceivePacket() == cip_class_no_errors) {
				if (recv_packet == null || recv_packet.Count < 16) return;
				// Offset 12 of recv_packet is taken as the reply status. Offsets 14–15 hold the
				// element type and data starts at 16. On a non-zero status the buffers are left
				// untouched.
				if (recv_packet[12] != cip_err_Success)
				{
					return;
				}
				CipElementaryDataType stype = (CipElementaryDataType)(recv_packet[14] + (recv_packet[15] << 8));
				
				Int32 j = 16;
				Int32 k = 0;
				// Decoding stops once the next element would run past the reply or every buffer is
				// filled. Extra elements are dropped, and unused buffers keep their old value.
				while (j + CipTypeSize(stype) <= recv_packet.Count && k < buffers.Length) {
					buffers[k].u64 = 0;
					// Bool is normalised to 0 or 1; every other type copies its first byte as-is.
					buffers[k].y0 = (stype == CipElementaryDataType.Bool ? ((recv_packet[j] == 0) ? (byte)0 : (byte)1) : recv_packet[j]);
					switch (stype) {
						case CipElementaryDataType.Bool:
						case CipElementaryDataType.SInt:
						case CipElementaryDataType.USInt:
						case CipElementaryDataType.Byte:
							j++;
							break;
						case CipElementaryDataType.Int:
						case CipElementaryDataType.UInt:
						case CipElementaryDataType.Word:
							buffers[k].y1 = recv_packet[j + 1];
							j += 2;
							break;
						case CipElementaryDataType.DInt:
						case CipElementaryDataType.UDInt:
						case CipElementaryDataType.Real:
						case CipElementaryDataType.DWord:
							buffers[k].y1 = recv_packet[j + 1];
							buffers[k].y2 = recv_packet[j + 2];
							buffers[k].y3 = recv_packet[j + 3];
							j += 4;
							break;
						case CipElementaryDataType.LInt:
						case CipElementaryDataType.ULInt:
						case CipElementaryDataType.LReal:
						case CipElementaryDataType.LWord:
							buffers[k].y1 = recv_packet[j + 1];
							buffers[k].y2 = recv_packet[j + 2];
							buffers[k].y3 = recv_packet[j + 3];
							buffers[k].y4 = recv_packet[j + 4];
							buffers[k].y5 = recv_packet[j + 5];
							buffers[k].y6 = recv_packet[j + 6];
							buffers[k].y7 = recv_packet[j + 7];
							j += 8;
							break;
						// Types without a fixed width here advance one byte per element, which
						// matches CipTypeSize returning 1 for them.
						default:
							j++;
							break;
					}
					k++;
				}
			}
		}

		public Int32 ReadData(byte[] path, byte ServiceCode, CipElementaryDataType type, Int32 starting_offset, Union_Generic[] buffers) {
			if (path != null) {
				List<byte> packet = new List<byte>();
				packet.Add(0x02); packet.Add(0x00);
				packet.Add(0x00); packet.Add(0x00);
				packet.Add(0x00); packet.Add(0x00);
				packet.Add(0xB2); packet.Add(0x00);
				// Unlike UnconnectedReadData, this request has no routing prefix and no element
				// count. The item length is just pp.Count.
				List<byte> pp = new List<byte>();
				pp.Add(ServiceCode);
				pp.Add((byte)(path.Length / 2));
				pp.AddRange(path);
				Union_Generic tu = new Union_Generic();
				tu.u16 = (UInt16)pp.Count;
				packet.Add(tu.y0);
				packet.Add(tu.y1);
				packet.AddRange(pp.ToArray());

				TxSendRRData(0, 1, packet);
				if (ReceivePacket() == cip_class_no_errors) {
					if (recv_packet == null || recv_packet.Count < 14) return 0;
					if (recv_packet[12] != cip_err_Success)
					{
						// Reply status is returned negated, so error codes are always below zero
						// and data counts never are.
						return -recv_packet[12];
					}
					CipElementaryDataType stype = type;

					// starting_offset skips whole elements of type, e.g. offset 2 of DInt starts
					// at 14 + 8 = 22. A negative offset puts j below 14, so the j >= 14 test skips
					// decoding.
					Int32 j = 14 + (starting_offset * CipTypeSize(type));
					Int32 k = 0;
					while (j >= 14 && j + CipTypeSize(stype) <= recv_packet.Count && k < buffers.Length) {
						buffers[k].u64 = 0;
						buffers[k].y0 = (stype == CipElementaryDataType.Bool ? ((recv_packet[j] == 0) ? (byte)0 : (byte)1) : recv_packet[j]);
						switch (stype) {
							case CipElementaryDataType.Bool:
							case CipElementaryDataType.SInt:
							case CipElementaryDataType.USInt:
							case CipElementaryDataType.Byte:
								j++;
								break;
							case CipElementaryDataType.Int:
							case CipElementaryDataType.UInt:
							case CipElementaryDataType.Word:
								buffers[k].y1 = recv_packet[j + 1];
								j += 2;
								break;
							case CipElementaryDataType.DInt:
							case CipElementaryDataType.UDInt:
							case CipElementaryDataType.Real:
							case CipElementaryDataType.DWord:
								buffers[k].y1 = recv_packet[j + 1];
								buffers[k].y2 = recv_packet[j + 2];
								buffers[k].y3 = recv_packet[j + 3];
								j += 4;
								break;
							case CipElementaryDataType.LInt:
							case CipElementaryDataType.ULInt:
							case CipElementaryDataType.LReal:
							case CipElementaryDataType.LWord:
								buffers[k].y1 = recv_packet[j + 1];
								buffers[k].y2 = recv_packet[j + 2];
								buffers[k].y3 = recv_packet[j + 3];
								buffers[k].y4 = recv_packet[j + 4];
								buffers[k].y5 = recv_packet[j + 5];
								buffers[k].y6 = recv_packet[j + 6];
								buffers[k].y7 = recv_packet[j + 7];
								j += 8;
								break;
							default:
								j++;
								break;
						}
						k++;
					}
				}
			}
			// The count returned covers every data byte after offset 14, including skipped
			// elements. It is 0 when recv_packet is null.
			return recv_packet?.Count - 14 ?? 0;
		}

		public String ReadName() {
			TxSendRRData(0, 1, new List<byte>(name_request));
			ReceivePacket();

			if (recv_packet == null) {
				return null;
			}
			byte[] buffer = packet_buffer.Take(cip_min_packet_length + 6 + recv_packet.Count).ToArray();
			Int32 rem = buffer.Length;
			if (rem < cip_min_packet_length) {
				return null;
			}

			String ret = "";
			Int32 qp = cip_min_packet_length;

			Int32 UCMM_typecode = buffer[0] + (buffer[1] << 8);
			Int32 UCMM_cipLength = buffer[2] + (buffer[3] << 8);

			if (UCMM_typecode != cip_SendRRData) {
				return null;
			}
			if (qp + UCMM_cipLength != buffer.Length) {
				return null;
			}
			// 24 + 21 = 45 bytes covers the fixed fields through the name-length byte at offset
			// 44.
			if (buffer.Length < qp + 21) {
				return null;
			}

			Int32 req_ifaceHandle = buffer[qp] + (buffer[qp + 1] << 8) + (buffer[qp + 2] << 16) + (buffer[qp + 3] << cip_min_packet_length);
			qp += 4;
			Int32 req_timeout = buffer[qp] + (buffer[qp + 1] << 8);
			qp += 2;
			Int32 req_addrCount = buffer[qp] + (buffer[qp + 1] << 8);
			qp += 2;
			qp += 4;
			Int32 req_dataTypecode = buffer[qp] + (buffer[qp + 1] << 8);
			qp += 2;
			Int32 req_dataLength = buffer[qp] + (buffer[qp + 1] << 8);
			qp += 2;
			qp += 4;
			Int32 nlen = buffer[qp];
			qp++;
			// The name length comes from the reply, so it is checked against the buffer before any
			// character is copied.
			if (qp + nlen > buffer.Length) {
				return null;
			}
			for (Int32 qwe = 0; qwe < nlen; qwe++) {
				ret += Convert.ToChar(buffer[qp]).ToString();
				qp++;
			}
			return ret;
		}

		public void WriteTag(List<byte> path, CipElementaryDataType type, BelneNo.Union_Generic val)
		{
			UnconnectedWriteData(path.ToArray(), CipServiceCodes.WriteTag, type, new Union_Generic[] { val });
		}

		public void UnconnectedWriteData(byte[] path, byte ServiceCode, CipElementaryDataType type, Union_Generic[] val) 
		{
			if (path == null) return;
			if (val == null) return;
			
			List<byte> pp = new List<byte>();
			List<byte> packet = new List<byte>();
			packet.Add(0x02); packet.Add(0x00);
			packet.Add(0x00); packet.Add(0x00);
			packet.Add(0x00); packet.Add(0x00);
			packet.Add(0xB2); packet.Add(0x00);
			pp.Add(ServiceCode);
			pp.Add((byte)(path.Length / 2));
			pp.AddRange(path);
			Union_Generic mu = new Union_Generic();
			// The type code and an element count of 1 follow the path. Each value then adds
			// CipTypeSize(type) bytes.
			mu.u16 = (UInt16)type;
			pp.Add(mu.y0);
			pp.Add(mu.y1);
			pp.Add(0x01); pp.Add(0x00);
			
			foreach (Union_Generic v in val) {
				mu.u64 = v.u64;
				// Types not listed in this switch add no data bytes at all.
				switch (type) {
					case CipElementaryDataType.Bool:
					case CipElementaryDataType.SInt:
					case CipElementaryDataType.USInt:
					case CipElementaryDataType.Byte:
						pp.Add(mu.y0);
						break;
					case CipElementaryDataType.Int:
					case CipElementaryDataType.UInt:
					case CipElementaryDataType.Word:
						pp.Add(mu.y0);
						pp.Add(mu.y1);
						break;
					case CipElementaryDataType.DInt:
					case CipElementaryDataType.UDInt:
					case CipElementaryDataType.Real:
					case CipElementaryDataType.DWord:
						pp.Add(mu.y0);
						pp.Add(mu.y1);
						pp.Add(mu.y2);
						pp.Add(mu.y3);
						break;
					case CipElementaryDataType.LInt:
					case CipElementaryDataType.ULInt:
					case CipElementaryDataType.LReal:
					case CipElementaryDataType.LWord:
						pp.Add(mu.y0);
						pp.Add(mu.y1);
						pp.Add(mu.y2);
						pp.Add(mu.y3);
						pp.Add(mu.y4);
						pp.Add(mu.y5);
						pp.Add(mu.y6);
						pp.Add(mu.y7);
						break;
				}
			}
			UInt16 U16;
			List<byte> pr = new List<byte>();
			pr.Add(0x52); pr.Add(0x02); pr.Add(0x20); pr.Add(0x06); pr.Add(0x24); pr.Add(0x01); pr.Add(0x05); pr.Add(0x9D);
			UInt16 x = (UInt16)pp.Count;
			pr.Add((byte)((x & 0x00FF) >> 0));
			pr.Add((byte)((x & 0xFF00) >> 8));
			U16 = (UInt16)(pr.Count + pp.Count + 4);
			// mu is reused here; its earlier contents are no longer needed once the data bytes
			// have been added.
			mu.u16 = U16;
			packet.Add(mu.y0);
			packet.Add(mu.y1);
			packet.AddRange(pr.ToArray());
			packet.AddRange(pp.ToArray());
			packet.AddRange(new byte[] { 0x01, 0x00, 0x01, 0x00 });
			
			TxSendRRData(0, 1, packet);
			// A failed reply is only logged; the caller receives no status.
			if (ReceivePacket() != cip_class_no_errors) {
				Dbg.Dbg("Write reply error");
			}
		}

		public void WriteData(byte[] path, byte ServiceCode, CipElementaryDataType type, Union_Generic[] val) {
			if (path == null) return;
			if (val == null) return;
			
			List<byte> pp = new List<byte>();
			List<byte> packet = new List<byte>();
			packet.Add(0x02); packet.Add(0x00);
			packet.Add(0x00); packet.Add(0x00);
			packet.Add(0x00); packet.Add(0x00);
			packet.Add(0xB2); packet.Add(0x00);
			List<byte> pr = new List<byte>();
			pr.Add(ServiceCode);
			pr.Add((byte)(path.Length / 2));
			pr.AddRange(path);
			Union_Generic mu = new Union_Generic();
			foreach (Union_Generic v in val) {
				mu.u64 = v.u64;
				switch (type) {
					case CipElementaryDataType.Bool:
					case CipElementaryDataType.SInt:
					case CipElementaryDataType.USInt:
					case CipElementaryDataType.Byte:
						pp.Add(mu.y0);
						break;
					case CipElementaryDataType.Int:
					case CipElementaryDataType.UInt:
					case CipElementaryDataType.Word:
						pp.Add(mu.y0);
						pp.Add(mu.y1);
						break;
					case CipElementaryDataType.DInt:
					case CipElementaryDataType.UDInt:
					case CipElementaryDataType.Real:
					case CipElementaryDataType.DWord:
						pp.Add(mu.y0);
						pp.Add(mu.y1);
						pp.Add(mu.y2);
						pp.Add(mu.y3);
						break;
					case CipElementaryDataType.LInt:
					case CipElementaryDataType.ULInt:
					case CipElementaryDataType.LReal:
					case CipElementaryDataType.LWord:
						pp.Add(mu.y0);
						pp.Add(mu.y1);
						pp.Add(mu.y2);
						pp.Add(mu.y3);
						pp.Add(mu.y4);
						pp.Add(mu.y5);
						pp.Add(mu.y6);
						pp.Add(mu.y7);
						break;
				}
			}
			// The item length covers the service, path and data bytes only, with no type code or
			// count.
			mu.u16 = (UInt16)(pr.Count + pp.Count);
			Union_Generic tu = new Union_Generic();
			tu.u16 = mu.u16;
			packet.Add(tu.y0);
			packet.Add(tu.y1);
			packet.AddRange(pr.ToArray());
			packet.AddRange(pp.ToArray());

			TxSendRRData(0, 1, packet);
			if (ReceivePacket() != cip_class_no_errors) {
				Dbg.Dbg("Write reply error");
			}
		}

		public List<byte> pathbuilder(String symbol) {
			List<byte> path = parse_further(symbol);
			return path;
		}

		public List<byte> parse_symbol(String symbol) {
			List<byte> pbuilder = new List<byte>();
			pbuilder.Add(0x91);
			String symname = "";
			// The name runs until the next '.' or '[' or the end of the string. Example:
			// "Motor.Speed" gives 0x91, 5, "Motor", pad 0x00, then the same for "Speed": 16 bytes
			// in all.
			while ((symbol != "") && (!symbol.StartsWith(".")) && (!symbol.StartsWith("["))) {
				symname += symbol.Substring(0, 1);
				symbol = symbol.Substring(1);
			}
			pbuilder.Add((byte)symname.Length);
			pbuilder.AddRange(System.Text.Encoding.UTF8.GetBytes(symname));
			// The pad byte keeps the segment an even length so the word count in the request stays
			// exact.
			if (symname.Length % 2 == 1) pbuilder.Add(0x00);
			pbuilder.AddRange(parse_further(symbol));
			return pbuilder;
		}

		public List<byte> parse_index(string symbol) {
			List<byte> pbuilder = new List<byte>();
			String indexes = "";
			while ((symbol != "") && (!symbol.StartsWith("]"))) {
				indexes += symbol.Substring(0, 1);
				symbol = symbol.Substring(1);
			}
			// Comma-separated indexes such as "[1,2]" become one segment each, in order. Entries
			// that do not parse as Int32 add nothing.
			String[] indexs = indexes.Split(new char[] { ',' });
			foreach (String inidex in indexs) {
				BelneNo.Union_Generic index = new BelneNo.Union_Generic();
				if (Int32.TryParse(inidex, out index.i32)) {
					// Values 0–255 use the one-byte 0x28 form, 256–65535 the two-byte 0x29 form
					// with a pad byte, and larger values the four-byte 0x2A form with a pad byte.
					if ((index.i32 > 255) && (index.i32 < 65536)) {
						pbuilder.Add(0x29);
						pbuilder.Add(0x00);
						pbuilder.Add(index.y0);
						pbuilder.Add(index.y1);
					}
					else if ((index.i32 > 65535) && (index.i32 < Int32.MaxValue)) {
						pbuilder.Add(0x2A);
						pbuilder.Add(0x00);
						pbuilder.Add(index.y0);
						pbuilder.Add(index.y1);
						pbuilder.Add(index.y2);
						pbuilder.Add(index.y3);
					}
					else {
						pbuilder.Add(0x28);
						pbuilder.Add(index.y0);
					}
				}
			}
			// When the closing ']' is missing, the index text has already consumed the rest of the
			// symbol, so nothing further is parsed.
			if (symbol.StartsWith("]")) {
				symbol = symbol.Substring(1);
			}
			pbuilder.AddRange(parse_further(symbol));
			return pbuilder;
		}

		/// <summary>
		/// Each step consumes its part of the symbol and recurses on the remainder. An empty string
		/// ends the recursion with no bytes.
		/// </summary>
		public List<byte> parse_further(string symbol) {
			List<byte> pbuilder = new List<byte>();
			if (symbol.Length > 0) {
				if (symbol.StartsWith("[")) {
					symbol = symbol.Substring(1);
					pbuilder.AddRange(parse_index(symbol));
				}
				else {
					// A leading '.' separates members. It is dropped so the member name becomes
					// its own symbolic segment.
					if (symbol.StartsWith(".")) {
						symbol = symbol.Substring(1);
					}
					pbuilder.AddRange(parse_symbol(symbol));
				}
			}
			return pbuilder;
		}

		/// <summary>
		/// Unsigned types map to Byte, Word, DWord and LWord rather than USInt, UInt, UDInt or
		/// ULInt. Any other type, including float, double and bool, falls back to Byte.
		/// </summary>
		public static CipElementaryDataType ConvertType(Type type) {
			if (type == typeof(sbyte)) {
				return CipElementaryDataType.SInt;
			}
			else if (type == typeof(byte)) {
				return CipElementaryDataType.Byte;
			}
			else if (type == typeof(short)) {
				return CipElementaryDataType.Int;
			}
			else if (type == typeof(ushort)) {
				return CipElementaryDataType.Word;
			}
			else if (type == typeof(int)) {
				return CipElementaryDataType.DInt;
			}
			else if (type == typeof(uint)) {
				return CipElementaryDataType.DWord;
			}
			else if (type == typeof(long)) {
				return CipElementaryDataType.LInt;
			}
			else if (type == typeof(ulong)) {
				return CipElementaryDataType.LWord;
			}
			else {
				return CipElementaryDataType.Byte;
			}
		}

		/// <summary>
		/// Width in bytes of one element. Bool, the 8-bit types and every type not listed count as
		/// 1.
		/// </summary>
		public static Int32 CipTypeSize(CipElementaryDataType type) {
			switch (type) {
				case CipElementaryDataType.Int:
				case CipElementaryDataType.UInt:
				case CipElementaryDataType.Word:
					return 2;
				case CipElementaryDataType.DInt:
				case CipElementaryDataType.UDInt:
				case CipElementaryDataType.Real:
				case CipElementaryDataType.DWord:
					return 4;
				case CipElementaryDataType.LInt:
				case CipElementaryDataType.ULInt:
				case CipElementaryDataType.LReal:
				case CipElementaryDataType.LWord:
					return 8;
				default:
					return 1;
			}
		}
	}
}
