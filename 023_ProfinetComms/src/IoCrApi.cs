/*
 * Serializes and parses an API entry holding two lists of IoDataObject records, the data objects
 * and the IOCS entries. Each list is written as a two-byte count followed by its records, and
 * parsing reads them back in that same order. The offset advances by whatever each record reports
 * it consumed.
 */
using DceRpc;
using BelneNo;
using System.Collections.Generic;
using System.Linq;

namespace ProfinetComms
{ 
    public class IoCrApi : DceRpcPayload
    {
        public uint ApiRef;
        public IoDataObject[] IoDataObjects = new IoDataObject[0];
        public IoDataObject[] IOCS = new IoDataObject[0];

        public override byte[] ToByteArray()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(Interop.ToByteArray(ApiRef));
            
            bytes.AddRange(Interop.ToByteArray((ushort)IoDataObjects.Length));
            foreach (var ioDataObject in IoDataObjects)
            {
                bytes.AddRange(ioDataObject.ToByteArray());
            }

            bytes.AddRange(Interop.ToByteArray((ushort)IOCS.Length));
            foreach (var iocs in IOCS)
            {
                bytes.AddRange(iocs.ToByteArray());
            }
            return bytes.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            ApiRef = Interop.U32FromByteArray(payload.Skip(offset).Take(4).ToArray());

            var ioDataObjectCount = Interop.U16FromByteArray(payload.Skip(offset + 4).Take(2).ToArray());

            // This skips the 4-byte ApiRef and the 2-byte count. The IOCS count can only be found
            // after all data objects are parsed, so its position depends on their sizes.
            offset += 6;

            IoDataObjects = new IoDataObject[ioDataObjectCount];
            for (int i = 0; i < ioDataObjectCount; i++)
            {
                IoDataObjects[i] = new IoDataObject();

                offset += IoDataObjects[i].FromByteArray(payload, offset);
            }

            var iocsCount = Interop.U16FromByteArray(payload.Skip(offset).Take(2).ToArray());

            offset += 2;

            IOCS = new IoDataObject[iocsCount];
            for (int i = 0; i < iocsCount; i++)
            {
                IOCS[i] = new IoDataObject();

                offset += IOCS[i].FromByteArray(payload, offset);
            }

            // The total is the 6 header bytes plus the data objects, then 2 bytes for the IOCS
            // count plus the IOCS records.
            return offset - start;
        }
    }
}
