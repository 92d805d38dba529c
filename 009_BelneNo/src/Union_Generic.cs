using System.Runtime.InteropServices;

namespace BelneNo
{
    /// <summary>
    /// One 8-byte value seen as any of its widths. A class, so that a change made through a list
    /// element or a ref parameter reaches every holder. y0 is the lowest byte (little-endian host).
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public class Union_Generic
    {
        [FieldOffset(0)] public byte y0;
        [FieldOffset(1)] public byte y1;
        [FieldOffset(2)] public byte y2;
        [FieldOffset(3)] public byte y3;
        [FieldOffset(4)] public byte y4;
        [FieldOffset(5)] public byte y5;
        [FieldOffset(6)] public byte y6;
        [FieldOffset(7)] public byte y7;
        [FieldOffset(0)] public ushort u16;
        [FieldOffset(0)] public uint u32;
        [FieldOffset(0)] public ulong u64;
        [FieldOffset(0)] public short i16;
        [FieldOffset(0)] public int i32;
        [FieldOffset(0)] public long i64;
        [FieldOffset(0)] public float f;
        [FieldOffset(0)] public double d;
    }
}
