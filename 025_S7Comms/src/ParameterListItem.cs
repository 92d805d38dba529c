/*
 * Encodes one variable's address as a 12-byte request item: fixed lead bytes, the word length, an
 * element count of one, the DB number (zero for other areas), the area, and a 3-byte start
 * address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneNo;

namespace S7Comms
{
    class ParameterListItem
    {
        public S7WL WordLen;
        public S7Area Area;
        public int Address;

        public byte[] ToByteArray(int JobNumber)
        {
            List<byte> rval = new List<byte>();
            rval.AddRange(new byte[] { 0x12, 0x0a }); // All non-extended job items start with these two bytes.
            rval.Add(0x10); // Byte transfer?
            rval.Add((byte)WordLen);
            rval.AddRange(new byte[] { 0x00, 0x01 }); // Element count: one variable.
            if (Area == S7Area.DB) // Has associated DB number(jobnumber).
                rval.AddRange(Interop.ToByteArray((ushort)JobNumber));
            else
                rval.AddRange(new byte[] { 0x00, 0x00 });
            rval.Add((byte)Area);
            // Bit, counter and timer addresses are written as given, while others are byte
            // addresses turned into bit offsets. For example, Address 10 becomes 80, written as 00
            // 00 50, and only the low 24 bits are kept.
            int tmp;
            if (WordLen == S7Comms.S7WL.Bit || WordLen == S7Comms.S7WL.Counter || WordLen == S7Comms.S7WL.Timer)
                tmp = Address;
            else
                tmp = Address * 0x08;
            rval.Add((byte)((tmp >> 16) & 0xFF));
            rval.Add((byte)((tmp >> 8) & 0xFF));
            rval.Add((byte)(tmp & 0xFF));

            return rval.ToArray();
        }
    }
}
