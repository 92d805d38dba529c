using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace BelneNo
{
    /// <summary>
    /// The portable core: byte order, value text, and the platform services (sockets, serial
    /// ports, files) that a platform layer such as Knight.Win32 supplies through static events.
    /// </summary>
    public static partial class Interop
    {
        /// <summary>
        /// Adds a handler to a platform event once: a platform layer that hooks its handlers again
        /// (each time a form loads) still has each one run once per call.
        /// </summary>
        private static void Hook<T>(ref T handlers, T value) where T : Delegate
        {
            handlers = (T)Delegate.Combine(Delegate.Remove(handlers, value), value);
        }

        #region Byte order (network order, high byte first)
        public static byte[] ToByteArray(ushort value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }

        public static byte[] ToByteArray(uint value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        public static byte[] ToByteArray(int value)
        {
            return ToByteArray((uint)value);
        }

        public static byte[] ToByteArray(string value)
        {
            return Encoding.ASCII.GetBytes(value);
        }

        public static ushort ReverseByteOrder(ushort value)
        {
            return (ushort)((value >> 8) | (value << 8));
        }

        public static uint ReverseByteOrder(uint value)
        {
            return (value >> 24) | ((value >> 8) & 0xFF00) | ((value << 8) & 0xFF0000) | (value << 24);
        }

        public static int ReverseByteOrder(int value)
        {
            return (int)ReverseByteOrder((uint)value);
        }

        public static ushort U16FromByteArray(byte[] input)
        {
            return (ushort)((input[0] << 8) | input[1]);
        }

        public static uint U32FromByteArray(byte[] input)
        {
            return ((uint)input[0] << 24) | ((uint)input[1] << 16) | ((uint)input[2] << 8) | input[3];
        }
        #endregion

        #region Values
        /// <summary>
        /// A type name as the project files write it (.NET style or CoE style) to its type;
        /// unknown text gives typeof(void).
        /// </summary>
        public static Type ParseValueType(string name)
        {
            switch ((name ?? "").Trim().ToLowerInvariant())
            {
                case "bool": case "boolean": return typeof(bool);
                case "int8": case "sint": case "sbyte": return typeof(sbyte);
                case "int16": case "int": case "short": return typeof(short);
                case "int32": case "dint": return typeof(int);
                case "int64": case "lint": case "long": return typeof(long);
                case "float": case "real": case "single": return typeof(float);
                case "double": case "lreal": return typeof(double);
                default: return typeof(void);
            }
        }

        /// <summary>
        /// Parses text as a value of type t. A bool value is kept as the byte 0 or 1, so that it
        /// prints back as "0" or "1" like the drive's text for it.
        /// </summary>
        public static bool TryParseValue(Type t, string text, out object value)
        {
            value = null;
            if (text == null) return false;
            var ci = CultureInfo.InvariantCulture;
            var ns = NumberStyles.Integer;
            var fs = NumberStyles.Float;
            if (t == typeof(bool))
            {
                bool b;
                if (text.Trim() == "0" || text.Trim() == "1") value = byte.Parse(text.Trim(), ci);
                else if (bool.TryParse(text.Trim(), out b)) value = (byte)(b ? 1 : 0);
            }
            else if (t == typeof(sbyte)) { sbyte v; if (sbyte.TryParse(text, ns, ci, out v)) value = v; }
            else if (t == typeof(byte)) { byte v; if (byte.TryParse(text, ns, ci, out v)) value = v; }
            else if (t == typeof(short)) { short v; if (short.TryParse(text, ns, ci, out v)) value = v; }
            else if (t == typeof(ushort)) { ushort v; if (ushort.TryParse(text, ns, ci, out v)) value = v; }
            else if (t == typeof(int)) { int v; if (int.TryParse(text, ns, ci, out v)) value = v; }
            else if (t == typeof(uint)) { uint v; if (uint.TryParse(text, ns, ci, out v)) value = v; }
            else if (t == typeof(long)) { long v; if (long.TryParse(text, ns, ci, out v)) value = v; }
            else if (t == typeof(ulong)) { ulong v; if (ulong.TryParse(text, ns, ci, out v)) value = v; }
            else if (t == typeof(float)) { float v; if (float.TryParse(text, fs, ci, out v)) value = v; }
            else if (t == typeof(double)) { double v; if (double.TryParse(text, fs, ci, out v)) value = v; }
            return value != null;
        }

        public static bool ValuesAreEqual(object a, object b)
        {
            return Equals(a, b);
        }

        /// <summary>
        /// True when value is below the limit (the value is past a lower limit).
        /// </summary>
        public static bool ValueIsLess(object limit, object value)
        {
            return ((IComparable)value).CompareTo(limit) < 0;
        }

        /// <summary>
        /// True when value is above the limit (the value is past an upper limit).
        /// </summary>
        public static bool ValueIsGreater(object limit, object value)
        {
            return ((IComparable)value).CompareTo(limit) > 0;
        }

        /// <summary>
        /// Stores a value made by TryParseValue in the union, in the field of its width; integers
        /// are widened to all 8 bytes with their sign.
        /// </summary>
        public static void InsertIntoUnion(object value, ref Union_Generic union)
        {
            if (value is float) { union.u64 = 0; union.f = (float)value; }
            else if (value is double) union.d = (double)value;
            else if (value is byte || value is ushort || value is uint || value is ulong) union.u64 = Convert.ToUInt64(value);
            else union.i64 = Convert.ToInt64(value);
        }

        /// <summary>
        /// One union's value as text in type t.
        /// </summary>
        public static string UnionToString(Type t, Union_Generic u)
        {
            var ci = CultureInfo.InvariantCulture;
            if (t == typeof(bool)) return (u.y0 != 0) ? "1" : "0";
            if (t == typeof(sbyte)) return ((sbyte)u.y0).ToString(ci);
            if (t == typeof(byte)) return u.y0.ToString(ci);
            if (t == typeof(short)) return u.i16.ToString(ci);
            if (t == typeof(ushort)) return u.u16.ToString(ci);
            if (t == typeof(int)) return u.i32.ToString(ci);
            if (t == typeof(uint)) return u.u32.ToString(ci);
            if (t == typeof(long)) return u.i64.ToString(ci);
            if (t == typeof(float)) return u.f.ToString("R", ci);
            if (t == typeof(double)) return u.d.ToString("R", ci);
            return u.u64.ToString(ci);
        }
        #endregion
    }

    /// <summary>
    /// The extension forms x.ToByteArray() of Interop's byte order functions. Kept out of Interop so
    /// that `using static BelneNo.Interop` callers bind their plain calls to the static ones.
    /// </summary>
    public static class InteropExtensions
    {
        public static byte[] ToByteArray(this ushort value)
        {
            return Interop.ToByteArray(value);
        }

        public static byte[] ToByteArray(this uint value)
        {
            return Interop.ToByteArray(value);
        }
    }
}
