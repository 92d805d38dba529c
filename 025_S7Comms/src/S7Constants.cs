using System;
using System.Linq;

namespace S7Comms
{
    // Logically, S7 controls data in 6 areas comprised of:
    // 1. Inputs (PE)
    // 2. Outputs (PA)
    // 3. Flags (MK)
    // 4. Datablocks(DB)
    // 5. Counters
    // 6. Timers
    // 
    // Each of these areas has delineated within it, basic words and structures of words.
    // For example, Inputs can fall into categories of
    //  1. int
    //  2. byte[2]
    //  3. bool
    // and Datablocks can include
    //  1. int
    //  2. real
    //  3. byte[]
    //  4. bool

    // Thanks to PLCSimAdvanced for documenting this so nicely.
    public enum S7WL : byte
    {
        /// <summary>
        /// This is the element-type code used to select a size. Only the byte-granular types can be
        /// carried directly on the wire.
        /// </summary>
        Bit = 0x01,
        Byte = 0x02, // 8 bits, 1 byte store these 8 bits.
        Char = 0x03,
        Word = 0x04, // 16 bits, 2 bytes to store these 16 bits
        Int = 0x05,
        DWord = 0x06, // 32 bits, 4 bytes to store 32 bits
        DInt = 0x07,  // same as above (signed)
        Real = 0x08,
        Counter = 0x1C,
        Timer = 0x1D,
    }

    // Transport, or Payload, Size is the actual TRANSMITTED SIZE (ie data size in bytes/8)
    // Attempting to use sizes (specified above) will cause S7 to complain as it can only use byte #'s
    // The only exception to this is the very small data units in the PE, PA, MK, and DB areas, since they're
    // shorter than the minimum addressable space for S7 comms.  Thus you can use those variables to select or
    // index from this array, but not transmit them.

    // This library now does what Siemens does: auto-detects the best size to use in this array instead of selecting it manually
    // Thus, these are all actually delivered as 4 bytes (bits), binary, ints, floats, etc.
    // Specifying sizes 3-9 is unnecessary and possibly harmful, but is maintained if in the future these types become significant.
    public enum TransportSize : byte
    {
        /// <summary>
        /// Byte, Word, DWord and ByteWordDword all share 0x04, so converting 0x04 back to a name
        /// cannot tell them apart.
        /// </summary>
        Bit = 0x03,
        Byte = 0x04,
        Word = 0x04,
        DWord = 0x04,
        ByteWordDword = 0x04,
        Int = 0x05,    // 4 bytes, K integer
        Real = 0x07,   // 4 bytes, B floating point; G5 specification
        Octet = 0x09,  //bytearray
    }

    public enum S7Area : byte
    {
        /// <summary>
        /// Counter and timer area codes match S7WL.Counter and S7WL.Timer, 0x1C and 0x1D.
        /// </summary>
        PE = 0x81,
        PA = 0x82,
        MK = 0x83,
        DB = 0x84,
        CT = 0x1C,
        TM = 0x1D,
    }

    /// <summary>
    /// The area picks the memory region. blocknum only identifies a data block when the area is DB.
    /// </summary>
    public struct S7Address
    {
        public S7Area area;
        public ushort blocknum;
        public uint index;
    }

    /// <summary>
    /// This is the message-type byte in the S7 header. Job requests get Ack or AckData replies.
    /// </summary>
    public enum ROSCTR : byte
    {
        Job = 0x01,         // Job Request
        Ack = 0x02,         // Acknowledge; no data.
        AckData = 0x03,     // Response
        Userdata = 0x07     // Used in rpc functions
    }
}
