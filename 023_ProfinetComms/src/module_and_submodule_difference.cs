/*
 * Converts Profinet connection-manager blocks between typed fields and their wire bytes. The
 * blocks covered are identification data, IO and alarm communication-relation requests and
 * responses, the expected-submodule list and the module-difference report. Each block's
 * ToByteArray lays out its body field by field, then fills the shared BlockHeader with the block
 * type, a length of body plus two and version 1.0, and puts the header's bytes in front. Each
 * FromByteArray replaces BlockHeader with a freshly parsed one, reads fields at fixed offsets and
 * returns how many bytes it consumed, so a caller can walk consecutive blocks by adding that value
 * to its offset. Variable-length blocks write a 16-bit count followed by nested entries, and parse
 * them by chaining each entry's consumed length.
 */
using System.Linq;

namespace ProfinetComms
{
    /// <summary>
    /// I&M0 block containing device identification information
    /// </summary>
    public class I_M_0_Block : ProfinetIoCmBlock
    {
        /// <summary>
        /// The vendor identifier is held as two separate bytes and written High then Low, with no
        /// byte-order helper involved.
        /// </summary>
        public byte VendorIDHigh;
        public byte VendorIDLow;
        /// <summary>
        /// Always written as exactly 20 bytes of UTF-8, padded with spaces or cut, and read back
        /// with any padding spaces still attached.
        /// </summary>
        public string OrderID;
        /// <summary>
        /// Always written as exactly 16 bytes of UTF-8, padded with spaces or cut, and read back
        /// without trimming.
        /// </summary>
        public string SerialNumber;
        public ushort HwRevision;
        /// <summary>
        /// Serialized by casting to byte, so only the low 8 bits of the character reach the wire
        /// and come back on parse.
        /// </summary>
        public char RevisionPrefix;
        public byte SwRevFunctionalEnhancement;
        public byte SwRevBugFix;
        public byte SwRevIntChange;
        public ushort RevisionCounter;
        public ushort ProfileID;
        public ushort ProfileType;
        public byte MajorVersion;
        public byte MinorVersion;
        public ushort Supported;

        /// <summary>
        /// Builds a body of fixed size 54 bytes no matter how long OrderID and SerialNumber are,
        /// then fills the header and puts it in front.
        /// </summary>
        public override byte[] ToByteArray()
        {
            var rtn = new System.Collections.Generic.List<byte>();
            rtn.Add(VendorIDHigh);
            rtn.Add(VendorIDLow);
            // A null OrderID makes Encoding.GetBytes throw ArgumentNullException, so both text
            // fields must be set before serializing.
            var orderIdBytes = System.Text.Encoding.UTF8.GetBytes(OrderID);
            // Forces exactly 20 bytes. For example, "ABC" is 3 bytes plus 17 spaces, while a
            // 25-byte id keeps only its first 20 bytes.
            rtn.AddRange(orderIdBytes.Length < 20 ? orderIdBytes.Concat(System.Linq.Enumerable.Repeat((byte)' ', 20 - orderIdBytes.Length)).ToArray() : System.Linq.Enumerable.Take(orderIdBytes, 20).ToArray());
            var serialNumberBytes = System.Text.Encoding.UTF8.GetBytes(SerialNumber);
            // Same fixed-width rule with 16 bytes. For example, a 10-byte serial gets 6 trailing
            // spaces.
            rtn.AddRange(serialNumberBytes.Length < 16 ? serialNumberBytes.Concat(System.Linq.Enumerable.Repeat((byte)' ', 16 - serialNumberBytes.Length)).ToArray() : System.Linq.Enumerable.Take(serialNumberBytes, 16).ToArray());
            // The 16-bit fields go through the Interop helpers, and FromByteArray decodes them
            // with the matching U16 helper.
            rtn.AddRange(BelneNo.Interop.ToByteArray(HwRevision));
            rtn.Add((byte)RevisionPrefix);
            rtn.Add(SwRevFunctionalEnhancement);
            rtn.Add(SwRevBugFix);
            rtn.Add(SwRevIntChange);
            rtn.AddRange(BelneNo.Interop.ToByteArray(RevisionCounter));
            rtn.AddRange(BelneNo.Interop.ToByteArray(ProfileID));
            rtn.AddRange(BelneNo.Interop.ToByteArray(ProfileType));
            rtn.Add(MajorVersion);
            rtn.Add(MinorVersion);
            rtn.AddRange(BelneNo.Interop.ToByteArray(Supported));
            BlockHeader.BlockType = BlockTypes.I_M_0;
            // Because both text fields are forced to fixed widths, this is always 54 + 2 = 56 for
            // this block.
            BlockHeader.BlockLength = (ushort)(rtn.Count + 2);// add 2 bytes for padding (see profinet spec section 4.7.8. Figure 688).
            BlockHeader.BlockMajorVer = 1;
            BlockHeader.BlockMinorVer = 0;
            // The header is encoded only after its type, length and version are set. It is
            // inserted at index 0 so it precedes the body.
            rtn.InsertRange(0, BlockHeader.ToByteArray());
            return rtn.ToArray();
        }

        /// <summary>
        /// Returns the header's consumed length plus 54, so the caller's next read starts right
        /// after this block.
        /// </summary>
        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            // A new header object replaces whatever was there, so nothing from an earlier
            // ToByteArray or parse leaks into the result.
            BlockHeader = new ProfinetIoCmBlockHeader();
            // The header reports how many bytes it took, which moves offset to the first body
            // byte.
            offset += BlockHeader.FromByteArray(payload, offset, 0);
            // 54 is the fixed body size: 2 vendor bytes, 20 order id, 16 serial, then 16 bytes of
            // revision, profile and support fields. Checking first makes a short payload fail with
            // ArgumentException before any index is read.
            if (payload.Length - offset < 54)
                throw new System.ArgumentException("Payload too short for I&M0 block.", nameof(payload));
            VendorIDHigh = payload[offset];
            VendorIDLow = payload[offset + 1];
            offset += 2;
            // Decodes all 20 bytes including padding, so a value written as "ABC" reads back with
            // 17 trailing spaces.
            OrderID = System.Text.Encoding.UTF8.GetString(payload, offset, 20);
            offset += 20;
            SerialNumber = System.Text.Encoding.UTF8.GetString(payload, offset, 16);
            offset += 16;
            // From here the last 16 body bytes are read at relative offsets 0 to 15, and offset
            // advances once afterwards by that total.
            HwRevision = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset).Take(2).ToArray());
            // Byte 2 of this tail. It follows the two-byte hardware revision, matching the write
            // order in ToByteArray.
            RevisionPrefix = (char)payload[offset+2];
            SwRevFunctionalEnhancement = payload[offset + 3];
            SwRevBugFix = payload[offset + 4];
            SwRevIntChange = payload[offset + 5];
            RevisionCounter = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+6).Take(2).ToArray());
            ProfileID = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+8).Take(2).ToArray());
            ProfileType = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+10).Take(2).ToArray());
            MajorVersion = payload[offset + 12];
            MinorVersion = payload[offset + 13];
            Supported = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+14).Take(2).ToArray());
            // After this, offset - start equals header length + 2 + 20 + 16 + 16.
            offset += 16;
            return offset - start;
        }
    }

    /// <summary>
    /// IOCR block request. This block is used to configure the IO Connections between the IO Controller and IO Device.
    /// </summary>
    public class IOCRBlockRequest : ProfinetIoCmBlock
    {
        public IOCRTypes IOCRType;
        public ushort IOCRReference;
        /// <summary>
        /// This field indicates the LT_Field which is used for the IOC_SDU and/or the PDU_SDU
        /// </summary>
        public ushort LT;
        public IOCRPropertyFlags IOCRProperties;
        /// <summary>
        /// This field indicates the length of IOPs, IOCSs +
        /// APDU_Status to be transmitted over the particular IOCR.
        /// If the Data_Length mismatches with the IO Device’s
        /// sum of IOPs, IOCSs that correspond to a submodule controlled by the IOCR, an error shall be returned.
        /// </summary>
        public ushort DataLength;
        /// <summary>
        /// FrameID in the range of
        /// 0x0 - 0x7FF for input CR
        /// 0xC000-0xCFFF or 0xFC01-0xFE3F for output CR
        /// </summary>
        public ushort FrameID;
        /// <summary>
        /// This erroneous sendClockFactors are: 0; 2; 16; 32; 64; 96; 128; 256; 320; 384; 448;
        /// 512; 576; 640; 704; 768; 832; 896; 960; 1 024; 1 088; 1 152; 1 216; 1 280; 1 344; 1 408;
        /// 1 472; 1 536; 1 600; 1 664; 1 728; 1 792; 1 856; 1 920; 1 984; 2 048; 3 072; 4 096; 5 120;
        /// 6 144; 7 168; 8 192; 9 216; 10 240; 11 264; 12 288; 13 312; 14 336; 15 360; 16 384.
        /// </summary>
        public ushort SendClockFactor;
        /// <summary>
        /// This values describes how often the frames are sent in relationship to SendClockFactor. 0 = not used, 1 = 1, 2 = 2, 3 = not used...
        /// </summary>
        public ushort ReductionRatio;
        public ushort Phase;
        public ushort Sequence;
        /// <summary>
        /// This field is not used (set to zero).
        /// </summary>
        public uint FrameSendOffset;
        /// <summary>
        /// typical value 3 for inputCR, 1 for OutputCR, meaning Each receive(RX) CR checks qualified IOPS within 3 RX CR cycle.Each send(TX) CR offers TX IOPS every cycle, so 1 is enough.
        /// </summary>
        public ushort WatchdogFactor;
        /// <summary>
        /// typical value 3 for inputCR, 1 for OutputCR.  = timeout value. For ts 512 multiples, timeout = ts512 * WatchdogFactor.
        /// </summary>
        public ushort DataHoldFactor;
        public ushort IOCRTagHeader;
        /// <summary>
        /// Appended exactly as stored. The layout read back by FromByteArray, which always takes 6
        /// bytes here, matches only when this array holds 6 bytes.
        /// </summary>
        public byte[] IOCRMulticastMac = new byte[6];
        /// <summary>
        /// Starts empty so ToByteArray writes a zero count and no entries without a null check.
        /// </summary>
        public IoCrApi[] Api = new IoCrApi[0];

        /// <summary>
        /// The fixed part is 40 bytes, followed by each API's own encoding. For example, two
        /// entries of 10 bytes each give a 60-byte body and a BlockLength of 62.
        /// </summary>
        public override byte[] ToByteArray()
        {
            var rtn = new System.Collections.Generic.List<byte>();
            // The entries are encoded first into their own list and appended after the count at
            // the end, so building them early does not change the byte order.
            var apiList = new System.Collections.Generic.List<byte>();
            foreach (var a in Api)
                apiList.AddRange(a.ToByteArray());
            rtn.AddRange(BelneNo.Interop.ToByteArray((ushort)IOCRType));
            rtn.AddRange(BelneNo.Interop.ToByteArray(IOCRReference));
            rtn.AddRange(BelneNo.Interop.ToByteArray(LT));
            // Properties are written as a 32-bit value. With FrameSendOffset, it is one of the two
            // 4-byte fields in the fixed part.
            rtn.AddRange(BelneNo.Interop.ToByteArray((uint)IOCRProperties));
            rtn.AddRange(BelneNo.Interop.ToByteArray(DataLength));
            rtn.AddRange(BelneNo.Interop.ToByteArray(FrameID));
            rtn.AddRange(BelneNo.Interop.ToByteArray(SendClockFactor));
            rtn.AddRange(BelneNo.Interop.ToByteArray(ReductionRatio));
            rtn.AddRange(BelneNo.Interop.ToByteArray(Phase));
            rtn.AddRange(BelneNo.Interop.ToByteArray(Sequence));
            rtn.AddRange(BelneNo.Interop.ToByteArray(FrameSendOffset));
            rtn.AddRange(BelneNo.Interop.ToByteArray(WatchdogFactor));
            rtn.AddRange(BelneNo.Interop.ToByteArray(DataHoldFactor));
            rtn.AddRange(BelneNo.Interop.ToByteArray(IOCRTagHeader));
            // Occupies bytes 32 to 37 of the fixed part, right before the API count.
            rtn.AddRange(IOCRMulticastMac);
            // The count must match the entries appended next, because the parser creates and reads
            // exactly that many.
            rtn.AddRange(BelneNo.Interop.ToByteArray((ushort)Api.Length));
            rtn.AddRange(apiList.ToArray());

            BlockHeader.BlockType = BlockTypes.IOCRBlockRequest;
            // The length covers the fixed 40 bytes and all API encodings plus 2. The total must
            // fit in a ushort because of the cast.
            BlockHeader.BlockLength = (ushort)(rtn.Count + 2);// add 2 bytes for padding (see profinet spec section 4.7.8. Figure 688).
            BlockHeader.BlockMajorVer = 1;
            BlockHeader.BlockMinorVer = 0;
            rtn.InsertRange(0, BlockHeader.ToByteArray());
            return rtn.ToArray();
        }

        /// <summary>
        /// Returns the header length plus 40 plus the bytes consumed by every API entry.
        /// </summary>
        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            BlockHeader = new ProfinetIoCmBlockHeader();
            offset += BlockHeader.FromByteArray(payload, offset, 0);
            // 40 is the fixed part written by ToByteArray. The API count sits in its last two
            // bytes, at relative offset 38.
            if (payload.Length - offset < 40)
                throw new System.ArgumentException("Payload too short for IOCR block request.", nameof(payload));
            IOCRType = (IOCRTypes)BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset).Take(2).ToArray());
            IOCRReference = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+2).Take(2).ToArray());
            LT = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+4).Take(2).ToArray());
            // Relative offsets 6 to 9 hold the 32-bit properties, which shifts every later field
            // by two compared with a run of 16-bit values.
            IOCRProperties = (IOCRPropertyFlags)BelneNo.Interop.U32FromByteArray(System.Linq.Enumerable.Skip(payload, offset+6).Take(4).ToArray());
            DataLength = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+10).Take(2).ToArray());
            FrameID = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+12).Take(2).ToArray());
            SendClockFactor = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+14).Take(2).ToArray());
            ReductionRatio = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+16).Take(2).ToArray());
            Phase = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+18).Take(2).ToArray());
            Sequence = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+20).Take(2).ToArray());
            // Relative offsets 22 to 25 hold the other 32-bit field. The factors and tag header
            // follow at 26, 28 and 30.
            FrameSendOffset = BelneNo.Interop.U32FromByteArray(System.Linq.Enumerable.Skip(payload, offset+22).Take(4).ToArray());
            WatchdogFactor = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset + 26).Take(2).ToArray());
            DataHoldFactor = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset + 28).Take(2).ToArray());
            IOCRTagHeader = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset + 30).Take(2).ToArray());
            // Takes exactly 6 bytes into a new array, replacing the default one.
            IOCRMulticastMac = System.Linq.Enumerable.Skip(payload, offset + 32).Take(6).ToArray();
            var apiCount = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset + 38).Take(2).ToArray());
            // Offset skips the whole fixed part only after all of its fields are read from
            // relative positions.
            offset += 40;
            // This rejects any count larger than the number of bytes left, before the array is
            // allocated. That caps the allocation at the payload size.
            if (apiCount > payload.Length - offset)
                throw new System.ArgumentException("API count exceeds payload length.", nameof(payload));
            Api = new IoCrApi[apiCount];
            for (int i = 0; i < apiCount; i++)
            {
                Api[i] = new IoCrApi();
                // Each entry starts where the previous one ended. Offset therefore accumulates
                // their consumed lengths, and the final difference covers the header, the fixed
                // part and all entries.
                offset += Api[i].FromByteArray(payload, offset, 0);
            }
            return offset - start;
        }
    }

    /// <summary>
    /// IOCR block response. The response reflects the Frame ID and other IOCR block request values that the IO device agrees to accept.
    /// </summary>
    public class IOCRBlockResponse : ProfinetIoCmBlock
    {
        public IOCRTypes IOCRType;
        public ushort IOCRReference;
        public ushort FrameID;

        /// <summary>
        /// The body is three 16-bit fields, 6 bytes in all, so BlockLength is 8.
        /// </summary>
        public override byte[] ToByteArray()
        {
            var rtn = new System.Collections.Generic.List<byte>();
            rtn.AddRange(BelneNo.Interop.ToByteArray((ushort)IOCRType));
            rtn.AddRange(BelneNo.Interop.ToByteArray(IOCRReference));
            rtn.AddRange(BelneNo.Interop.ToByteArray(FrameID));
            BlockHeader.BlockType = BlockTypes.IOCRBlockResponse;
            BlockHeader.BlockLength = (ushort)(rtn.Count + 2);// add 2 bytes for padding (see profinet spec section 4.7.8. Figure 688).
            BlockHeader.BlockMajorVer = 1;
            BlockHeader.BlockMinorVer = 0;
            rtn.InsertRange(0, BlockHeader.ToByteArray());
            return rtn.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            BlockHeader = new ProfinetIoCmBlockHeader();
            offset += BlockHeader.FromByteArray(payload, offset, 0);
            // Six bytes cover the type, the reference and the frame id, read at relative offsets
            // 0, 2 and 4.
            if (payload.Length - offset < 6)
                throw new System.ArgumentException("Payload too short for IOCR block response.", nameof(payload));
            IOCRType = (IOCRTypes)BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset).Take(2).ToArray());
            IOCRReference = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+2).Take(2).ToArray());
            FrameID = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+4).Take(2).ToArray());
            // The return value is the header length plus 6.
            offset += 6;
            return offset - start;
        }
    }

    /// <summary>
    /// AlarmCR block request. Configures the Alarm Communication Relation.
    /// </summary>
    public class AlarmCRBlockRequest : ProfinetIoCmBlock
    {
        /// <summary>
        /// Defaults to AlarmCR, so a fresh instance serializes with that type unless changed.
        /// FromByteArray overwrites it.
        /// </summary>
        public AlarmCRTypes AlarmCRType = AlarmCRTypes.AlarmCR;
        public ushort LT;
        public AlarmCRPropertyFlags AlarmCRProperties;
        public ushort RTATimeoutFactor;
        public ushort RTARetries;
        public ushort LocalAlarmReference;
        public ushort MaxAlarmDataLength;
        /// <summary>
        /// The tag header is kept as two 16-bit fields, written High before Low and read back in
        /// the same order.
        /// </summary>
        public ushort AlarmCRTagHeaderHigh;
        public ushort AlarmCRTagHeaderLow;

        /// <summary>
        /// The body is 20 bytes: type and LT at 2 bytes each, 4 bytes of properties, then six
        /// 16-bit fields. BlockLength is therefore 22.
        /// </summary>
        public override byte[] ToByteArray()
        {
            var rtn = new System.Collections.Generic.List<byte>();
            rtn.AddRange(BelneNo.Interop.ToByteArray((ushort)AlarmCRType));
            rtn.AddRange(BelneNo.Interop.ToByteArray(LT));
            // Properties go out as 32 bits, matching the U32 read at relative offset 4 in
            // FromByteArray.
            rtn.AddRange(BelneNo.Interop.ToByteArray((uint)AlarmCRProperties));
            rtn.AddRange(BelneNo.Interop.ToByteArray(RTATimeoutFactor));
            rtn.AddRange(BelneNo.Interop.ToByteArray(RTARetries));
            rtn.AddRange(BelneNo.Interop.ToByteArray(LocalAlarmReference));
            rtn.AddRange(BelneNo.Interop.ToByteArray(MaxAlarmDataLength));
            rtn.AddRange(BelneNo.Interop.ToByteArray(AlarmCRTagHeaderHigh));
            rtn.AddRange(BelneNo.Interop.ToByteArray(AlarmCRTagHeaderLow));
            BlockHeader.BlockType = BlockTypes.AlarmCRBlockRequest;
            BlockHeader.BlockLength = (ushort)(rtn.Count + 2);// add 2 bytes for padding (see profinet spec section 4.7.8. Figure 688).
            BlockHeader.BlockMajorVer = 1;
            BlockHeader.BlockMinorVer = 0;
            rtn.InsertRange(0, BlockHeader.ToByteArray());
            return rtn.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            BlockHeader = new ProfinetIoCmBlockHeader();
            offset += BlockHeader.FromByteArray(payload, offset, 0);
            // 20 is the fixed body size. Every field is read from a relative position, and offset
            // moves only at the end.
            if (payload.Length - offset < 20)
                throw new System.ArgumentException("Payload too short for AlarmCR block request.", nameof(payload));
            AlarmCRType = (AlarmCRTypes)BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset).Take(2).ToArray());
            LT = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+2).Take(2).ToArray());
            // The 32-bit properties span relative offsets 4 to 7, which places RTATimeoutFactor at
            // 8.
            AlarmCRProperties = (AlarmCRPropertyFlags)BelneNo.Interop.U32FromByteArray(System.Linq.Enumerable.Skip(payload, offset+4).Take(4).ToArray());
            RTATimeoutFactor = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+8).Take(2).ToArray());
            RTARetries = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+10).Take(2).ToArray());
            LocalAlarmReference = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+12).Take(2).ToArray());
            MaxAlarmDataLength = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+14).Take(2).ToArray());
            AlarmCRTagHeaderHigh = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+16).Take(2).ToArray());
            AlarmCRTagHeaderLow = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+18).Take(2).ToArray());
            // The return value is the header length plus 20.
            offset += 20;
            return offset - start;
        }
    }

    /// <summary>
    /// AlarmCR response block (see 5.2.4.13). The response reflects the Alarm reference and other Alarm block request values that the IO device agrees to accept.
    /// </summary>
    public class AlarmCRBlockResponse : ProfinetIoCmBlock
    {
        /// <summary>
        /// Defaults to AlarmCR like the request. Parsing replaces it with the type found on the
        /// wire.
        /// </summary>
        public AlarmCRTypes AlarmCRType = AlarmCRTypes.AlarmCR;
        public ushort LocalAlarmReference;
        public ushort MaxAlarmDataLength;

        /// <summary>
        /// The body is 6 bytes (type, local reference, maximum data length), so BlockLength is 8.
        /// </summary>
        public override byte[] ToByteArray()
        {
            var rtn = new System.Collections.Generic.List<byte>();
            rtn.AddRange(BelneNo.Interop.ToByteArray((ushort)AlarmCRType));
            rtn.AddRange(BelneNo.Interop.ToByteArray(LocalAlarmReference));
            rtn.AddRange(BelneNo.Interop.ToByteArray(MaxAlarmDataLength));
            BlockHeader.BlockType = BlockTypes.AlarmCRBlockResponse;
            BlockHeader.BlockLength = (ushort)(rtn.Count + 2);// add 2 bytes for padding (see profinet spec section 4.7.8. Figure 688).
            BlockHeader.BlockMajorVer = 1;
            BlockHeader.BlockMinorVer = 0;
            rtn.InsertRange(0, BlockHeader.ToByteArray());
            return rtn.ToArray();
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            BlockHeader = new ProfinetIoCmBlockHeader();
            offset += BlockHeader.FromByteArray(payload, offset, 0);
            // Six bytes cover the three 16-bit fields at relative offsets 0, 2 and 4.
            if (payload.Length - offset < 6)
                throw new System.ArgumentException("Payload too short for AlarmCR block response.", nameof(payload));
            AlarmCRType = (AlarmCRTypes)BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset).Take(2).ToArray());
            LocalAlarmReference = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+2).Take(2).ToArray());
            MaxAlarmDataLength = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+4).Take(2).ToArray());
            offset += 6;
            return offset - start;
        }
    }

    /// <summary>
    /// Expected Submodule block request. Used by IO Controllers to provide the complete list of expected configurations, API, slots, etc.
    /// </summary>
    public class ExpectedSubmoduleBlockRequest : ProfinetIoCmBlock
    {
        /// <summary>
        /// Starts empty, so serializing an untouched instance writes only a zero count.
        /// </summary>
        public ExpectedSubmoduleApi[] Api = new ExpectedSubmoduleApi[0];

        /// <summary>
        /// The body is a 16-bit API count followed by each entry's encoding. With no entries it is
        /// 2 bytes and BlockLength is 4.
        /// </summary>
        public override byte[] ToByteArray()
        {
            var rtn = new System.Collections.Generic.List<byte>();
            // The count is written before the entries, and the parser relies on that order to know
            // how many to read.
            rtn.AddRange(BelneNo.Interop.ToByteArray((ushort)Api.Length));
            foreach (var api in Api)
                rtn.AddRange(api.ToByteArray());
            BlockHeader.BlockType = BlockTypes.ExpectedSubmoduleBlockReq;
            BlockHeader.BlockLength = (ushort)(rtn.Count + 2);// add 2 bytes for padding (see profinet spec section 4.7.8. Figure 688).
            BlockHeader.BlockMajorVer = 1;
            BlockHeader.BlockMinorVer = 0;
            rtn.InsertRange(0, BlockHeader.ToByteArray());
            return rtn.ToArray();
        }

        /// <summary>
        /// Returns the header length plus 2 plus the bytes consumed by every entry.
        /// </summary>
        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            BlockHeader = new ProfinetIoCmBlockHeader();
            offset += BlockHeader.FromByteArray(payload, offset, 0);
            // The count takes the first two body bytes, directly after the header.
            var apiCount = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset).Take(2).ToArray());
            offset += 2;
            // The count must not exceed the bytes remaining after it, which bounds the array size
            // before allocation.
            if (apiCount > payload.Length - offset)
                throw new System.ArgumentException("API count exceeds payload length.", nameof(payload));
            Api = new ExpectedSubmoduleApi[apiCount];
            for (int i = 0; i < apiCount; i++)
            {
                Api[i] = new ExpectedSubmoduleApi();
                // Each entry parses from the running offset and reports its own length, so entries
                // can differ in size.
                offset += Api[i].FromByteArray(payload, offset, 0);
            }
            return offset - start;
        }
    }

    /// <summary>
    /// ModuleDifferent block response. Different Modules and Submodules, compared to the expected Submodule block, will be reported here
    /// </summary>
    public class ModuleDifferentBlockResponse : ProfinetIoCmBlock
    {
        /// <summary>
        /// Starts empty, so serializing an untouched instance writes only a zero count.
        /// </summary>
        public ModuleDifferentApi[] Api = new ModuleDifferentApi[0];

        /// <summary>
        /// Same shape as the expected-submodule block: a 16-bit count then each entry. Only the
        /// block type differs, so the two can be told apart on the wire.
        /// </summary>
        public override byte[] ToByteArray()
        {
            var rtn = new System.Collections.Generic.List<byte>();
            rtn.AddRange(BelneNo.Interop.ToByteArray((ushort)Api.Length));
            foreach (var api in Api)
                rtn.AddRange(api.ToByteArray());
            BlockHeader.BlockType = BlockTypes.ModuleDiffBlockRes;
            BlockHeader.BlockLength = (ushort)(rtn.Count + 2);// add 2 bytes for padding (see profinet spec section 4.7.8. Figure 688).
            BlockHeader.BlockMajorVer = 1;
            BlockHeader.BlockMinorVer = 0;
            rtn.InsertRange(0, BlockHeader.ToByteArray());
            return rtn.ToArray();
        }

        /// <summary>
        /// Returns the header length plus 2 plus every ModuleDifferentApi's consumed length.
        /// </summary>
        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            BlockHeader = new ProfinetIoCmBlockHeader();
            offset += BlockHeader.FromByteArray(payload, offset, 0);
            var apiCount = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset).Take(2).ToArray());
            offset += 2;
            // A count above the bytes left after it is rejected before the array is allocated.
            if (apiCount > payload.Length - offset)
                throw new System.ArgumentException("API count exceeds payload length.", nameof(payload));
            Api = new ModuleDifferentApi[apiCount];
            for (int i = 0; i < apiCount; i++)
            {
                Api[i] = new ModuleDifferentApi();
                // Entries follow one another without gaps, each starting at the offset the
                // previous one reached.
                offset += Api[i].FromByteArray(payload, offset, 0);
            }
            return offset - start;
        }
    }

    /// <summary>
    /// One API entry nested inside ModuleDifferentBlockResponse. Unlike the blocks above, it writes
    /// no block header: just ApiRef, a 16-bit module count and the modules' encodings.
    /// </summary>
    public class ModuleDifferentApi : DceRpc.DceRpcPayload
    {
        public uint ApiRef;
        /// <summary>
        /// Starts empty, so a fresh entry serializes as ApiRef plus a zero count.
        /// </summary>
        public DifferentModule[] Modules = new DifferentModule[0];

        /// <summary>
        /// For example, with no modules this returns 6 bytes: 4 for ApiRef and 2 for the zero
        /// count.
        /// </summary>
        public override byte[] ToByteArray()
        {
            var rtn = new System.Collections.Generic.List<byte>();
            rtn.AddRange(BelneNo.Interop.ToByteArray(ApiRef));
            // The count precedes the modules, and the parser creates exactly that many
            // DifferentModule objects.
            rtn.AddRange(BelneNo.Interop.ToByteArray((ushort)Modules.Length));
            foreach (var m in Modules)
                rtn.AddRange(m.ToByteArray());
            return rtn.ToArray();
        }

        /// <summary>
        /// Returns 6 plus the bytes consumed by all modules, which lets the enclosing block advance
        /// past this entry.
        /// </summary>
        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            var start = offset;
            // ApiRef and the module count are read at relative offsets 0 and 4 before offset moves
            // past both.
            ApiRef = BelneNo.Interop.U32FromByteArray(System.Linq.Enumerable.Skip(payload, offset).Take(4).ToArray());
            var modCount = BelneNo.Interop.U16FromByteArray(System.Linq.Enumerable.Skip(payload, offset+4).Take(2).ToArray());
            offset += 6;
            // Rejects a module count larger than the number of bytes remaining, before allocating
            // the array.
            if (modCount > payload.Length - offset)
                throw new System.ArgumentException("Module count exceeds payload length.", nameof(payload));
            Modules = new DifferentModule[modCount];
            for (int i = 0; i < modCount; i++)
            {
                Modules[i] = new DifferentModule();
                // Each module reports its own length, and offset accumulates those lengths so the
                // next module starts right after the previous one.
                offset += Modules[i].FromByteArray(payload, offset, 0);
            }
            return offset - start;
        }
    }
}
