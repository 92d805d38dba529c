/*
 * Builds and checks the framing under the S7 messages: a 4-byte TPKT header carrying the total
 * length, and COTP connect, disconnect and data headers. BuildDataPacket wraps an S7 payload in
 * both layers for S7Protocol. ConnectRequestPacket and ConnectResult handle the COTP handshake
 * that S7Connect completes before sending its first data packet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneNo;

namespace S7Comms
{
    public static class TPKT
    {
        /// <summary>
        /// Connection states shared with S7Protocol; the negative values are failure states.
        /// </summary>
        public enum Status
        {
            NotConnected = -3,
            InvalidPacket = -2,
            ConnectFailure = -1,
            None = 0,
            Connected = 1,
        }

        public enum PDUType : byte
        {
            Data = 0xF0,
            ConnectRequest = 0xE0,
            DisconnectRequest = 0x81,
        }

        public enum ResultCode : byte
        {
            ConnectConfirm = 0xD0,
            Reject = 0x50,
            DataAcknowledge = 0x60,
        }

        public enum ParamCode : byte
        {
            tpdu_size = 0xC0,
            src_tsap = 0xC1,
            dst_tsap = 0xC2,
        }

        /// <summary>
        /// A code, length and value triple. The constructor unboxes value, so tpdu_size needs a
        /// boxed byte and both TSAP codes a boxed ushort; any other boxed type throws
        /// InvalidCastException.
        /// </summary>
        public class Parameter
        {
            private ParamCode Code;
            private int Length;
            private byte[] Value;

            public Parameter(ParamCode code, object value)
            {
                this.Code = code;
                this.Length = this.GetParamLength(this.Code);

                switch (Code)
                {
                    case TPKT.ParamCode.tpdu_size:
                        this.Value = new byte[1];
                        this.Value[0] = (byte)value;
                        break;
                    case ParamCode.src_tsap:
                        this.Value = Interop.ToByteArray((ushort)value);
                        break;
                    case ParamCode.dst_tsap:
                        this.Value = Interop.ToByteArray((ushort)value);
                        break;
                    default:
                        throw new NotImplementedException("Chosen parameter code not implemented.");
                }
            }

            public byte[] ToByteArray()
            {
                List<byte> rval = new List<byte>();
                rval.Add((byte)Code);
                rval.Add((byte)Length);
                rval.AddRange(Value);
                return rval.ToArray();
            }

            /// <summary>
            /// Value lengths in bytes for each code, matching the arrays the constructor builds.
            /// </summary>
            private int GetParamLength(ParamCode Code)
            {
                switch (Code)
                {
                    case ParamCode.tpdu_size:
                        return 1;
                    case ParamCode.src_tsap:
                        return 2;
                    case ParamCode.dst_tsap:
                        return 2;
                    default:
                        throw new NotSupportedException("The parameter code selected is not supported.");                        
                }
            }
        }

        public enum TPDUSize : byte
        {
            size_128 = 7,
            size_256 = 8,
            size_512 = 9,
            size_1024 = 10,
            size_2048 = 11,
            size_4096 = 12,
            size_8192 = 13
        }

        public const TPDUSize MaxSize = TPDUSize.size_128;

        /// <summary>
        /// Prepends protocol code 3, a reserved zero and a 16-bit length that counts these four
        /// header bytes too. For example, an 18-byte payload gives length 22.
        /// </summary>
        public static byte[] EncodeTPKT(byte[] input)
        {
            List<byte> packet = new List<byte>();
            packet.Add(0x03); // Protocol code            
            packet.Add(0x00); // Reserved            
            packet.AddRange(Interop.ToByteArray((UInt16)(input.Length + 4))); // Length
            packet.AddRange(input);
            
            return packet.ToArray();
        }

        public static byte[] ConnectRequestPacket(byte[] dsttsap, byte[] srctsap)
        {
            List<byte> packet = new List<byte>();
            // The length byte counts every COTP byte after itself: six fixed bytes, three for the
            // TPDU size parameter, and two plus the value for each TSAP. For example, two 2-byte
            // TSAPs give 17.
            packet.Add((byte)(13 + dsttsap.Length + srctsap.Length)); // 7 for base packet, then 3 for each tsap param, then length of each tsap.
            packet.Add((byte)PDUType.ConnectRequest);
            packet.AddRange(Interop.ToByteArray((UInt16)0x0000));
            packet.AddRange(Interop.ToByteArray((UInt16)0x0001));
            packet.Add(0x00); // Classes 0-3, no extended formats or network expedited or explicit flow control.

            packet.Add((byte)ParamCode.tpdu_size);
            packet.Add(0x01);
            packet.Add((byte)TPDUSize.size_1024);

            packet.Add((byte)ParamCode.src_tsap);
            packet.Add((byte)srctsap.Length);
            packet.AddRange(srctsap);

            packet.Add((byte)ParamCode.dst_tsap);
            packet.Add((byte)dsttsap.Length);
            packet.AddRange(dsttsap);

            return TPKT.EncodeTPKT(packet.ToArray());
        }

        public static byte[] DisconnectRequestPacket()
        {
            List<byte> packet = new List<byte>();
            packet.Add(0x06); // Length of this packet.
            packet.Add((byte)PDUType.DisconnectRequest);
            packet.Add(0x01); // The destination reference assigned to this connection
            packet.Add(0x00); // by the remote entity.

            packet.Add(0x01); // The source reference assigned to this connection.
            packet.Add(0x00); // By the local entity.
            // Remote is free to send 0x02 (duplicate?) message if high priority.
            // 0x03 or 0x08 can be used if only invalid parameters were included.
            packet.Add(0x00); // Disconnect reason.

            return TPKT.EncodeTPKT(packet.ToArray());
        }

        /// <summary>
        /// Expects input to start at the COTP length byte, as ReadTPKT returns it. The high nibble
        /// of byte 1 must be the connect confirm code, and the low nibble is masked off. Parameters
        /// begin at offset 7 and are stepped over as code, length and value while the offset stays
        /// within the length byte; length 17 walks offsets 7 up to 17. A length that runs past the
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public static Status ConnectResult(byte[] input)
        {
            int index;
            if (input[0] < 1)
                return Status.InvalidPacket;

            if ((input[1] & 0xF0) != (byte)ResultCode.ConnectConfirm)
                return Status.ConnectFailure;

            index = 7; // Skip past 7 bytes, but we already skipped the first byte(length) in length check
            while (index < input[0]+1)
            {
                switch ((ParamCode)input[index])
                {
                    case ParamCode.tpdu_size:
                    default:
                        break;
                }
                index += 2 + input[index + 1];
            }
            return Status.Connected;
        }

        /// <summary>
        /// Prepends the three-byte COTP data header; ReadPacket removes the same three bytes from
        /// replies.
        /// </summary>
        private static byte[] EncodeCOTP(byte[] input)
        {
            List<byte> packet = new List<byte>();
            packet.Add(0x02); // Length of this packet(always 2);
            packet.Add((byte)PDUType.Data); // Data PDU
            packet.Add(0x80);
            packet.AddRange(input);
            return packet.ToArray();
        }

        /// <summary>
        /// Result layout is the TPKT header, then the COTP data header, then the S7 message.
        /// </summary>
        public static byte[] BuildDataPacket(byte[] input)
        {
            return TPKT.EncodeTPKT(EncodeCOTP(input));
        }
    }
}
