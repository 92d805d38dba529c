using System;
using System.Collections.Generic;

namespace BelneNo
{
    /// <summary>
    /// A drive variable: its address text, its type, and one Union_Generic per element.
    /// </summary>
    public class DriveVar
    {
        public string StartAddress = "";
        public Type VarType = typeof(void);
        public List<Union_Generic> Buffer = new List<Union_Generic>();

        /// <summary>
        /// Each element as text in the variable's type; bool gives "0" or "1".
        /// </summary>
        public string[] ToStringArray()
        {
            var rval = new string[Buffer.Count];
            for (int i = 0; i < Buffer.Count; i++)
                rval[i] = Interop.UnionToString(VarType, Buffer[i]);
            return rval;
        }
    }
}
