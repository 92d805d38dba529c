/*
 * Models one item of a data list as raw fields and converts it to and from bytes. The item is a
 * 4-byte head of return code, transport size and 16-bit length, followed by the value.
 * FromByteArray and ToByteArray carry a value only for the Byte transport size, where Length 1, 2
 * or 4 picks how many data bytes are read or written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneNo;

namespace S7Comms
{
    class DataListItem
    {
        public byte ReturnCode;
        public TransportSize TS;
        public UInt16 Length;
        /// <summary>
        /// Holds the value right-aligned: a 1-byte item uses only the lowest 8 bits of Data and a
        /// 2-byte item the lowest 16, as both FromByteArray and GetByteWordDwordBytes treat it.
        /// </summary>
        public UInt64 Data;

        public byte[] ToByteArray()
        {
            List<byte> rval = new List<byte>();

            rval.Add(0x00); // First byte is always zeros.
            rval.Add((byte)TS);
            // Length goes through Interop.ToByteArray into bytes 2 and 3, the same place
            // FromByteArray reads it back with U16FromByteArray.
            rval.AddRange(Interop.ToByteArray(Length));

            switch (TS)
            {
                case TransportSize.Bit:                     
                    break;
                case TransportSize.Byte:
                    // Only a Byte item gets value bytes after the 4-byte head, and
                    // GetByteWordDwordBytes throws ArgumentOutOfRangeException if Length is not 1,
                    // 2 or 4.
                    rval.AddRange(this.GetByteWordDwordBytes());
                    break;
                case TransportSize.Int:                    
                    break;
                case TransportSize.Real:                    
                    break;
                case TransportSize.Octet:                                            
                    break;
                default:
                    break;
            }

            return rval.ToArray();
        }

        // The number of data bytes
        public int Size()
        {
            switch (TS)
            {
                case TransportSize.Bit:
                    break;
                case TransportSize.Byte:
                    
                    break;
                case TransportSize.Int:
                    break;
                case TransportSize.Real:
                    break;
                case TransportSize.Octet:
                    break;
                default:
                    break;
            }

            return 0; // Length here would be bits, not bytes
        }

        /// <summary>
        /// Expects at least four bytes; input[0] and input[1] throw IndexOutOfRangeException on a
        /// shorter array. For any transport size other than Byte, or a Byte length other than 1, 2
        /// or 4, Data stays 0.
        /// </summary>
        public static DataListItem FromByteArray(byte[] input)
        {
            DataListItem rval = new DataListItem();
            rval.ReturnCode = input[0];
            rval.TS = (TransportSize)input[1];
            rval.Length = Interop.U16FromByteArray(input.Skip(2).Take(2).ToArray());
            switch (rval.TS)
            {
                case TransportSize.Byte:
                    switch (rval.Length)
                    {
                        case 0x01:
                            rval.Data = input[4];
                            break;
                        case 0x02:
                            rval.Data = Interop.U16FromByteArray(input.Skip(4).Take(2).ToArray());
                            break;
                        case 0x04:
                            rval.Data = Interop.U32FromByteArray(input.Skip(4).Take(4).ToArray());
                            break;
                    }
                    break;
            }

            return rval;
        }

        /// <summary>
        /// This function depends on the length to produce byte, word or dword byte arrays. If length is anything else it will throw an exception.
        /// </summary>
        /// <returns>byte[]</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when Length is not 1, 2, or 4.</exception>
        private byte[] GetByteWordDwordBytes()
        {
            switch (this.Length)
            {
                case 0x01:
                    // A single byte is padded with a zero so the value part keeps an even byte
                    // count, the same two-byte step GetData uses for one-byte items.
                    return new byte[] { (byte)(this.Data & 0x0000FF), 0 };                    
                case 0x02:
                    return Interop.ToByteArray((UInt16)this.Data);                    
                case 0x04:
                    return Interop.ToByteArray((UInt32)this.Data);                    
            }
            // Shouldn't get here.
            this.InvalidLength();
            return null;
        }

        private void InvalidLength()
        {
            throw new ArgumentOutOfRangeException("Length");
        }
    }
}
