using BelneNo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace S7Comms
{
    /// <summary>
    /// Drive-specific S7 client: every multi-element request is split into single-element requests,
    /// and each drive-object address is rewritten to a DB address before the base class sends it.
    /// </summary>
    public class SINAMICSProtocol : S7Protocol
    {
        public override void Connect(string Address, string Port)
        {
            // The two ushort values are passed as byte arrays to S7Connect; what they select is
            // decided inside S7Connect.
            S7Connect(Address, Port, Interop.ToByteArray((ushort)0x0000), Interop.ToByteArray((ushort)0x0100));
        }

        public override void Get(List<DriveVar> Variables)
        {
            base.Get(CopyVarList(Variables));
        }
        public override void Set(List<DriveVar> Variables)
        {
            base.Set(CopyVarList(Variables));
        }

        /// <summary>
        /// One input variable with N buffer entries becomes N variables, each holding one entry. An
        /// empty input list or an empty buffer adds nothing.
        /// </summary>
        public List<DriveVar> CopyVarList(List<DriveVar> Variables)
        {
            var NewVarList = new List<DriveVar>();

            for(int i = 0; i < Variables.Count; i++)
            {
                // Iterate through each variable in the buffer and create a new DriveVar with those values.
                // for some reason, Siemens insists that some variables must be done withone at a time
                // and therefore arrays cannot be allowed.
                for(int j = 0; j < Variables[i].Buffer.Count; j++)
                {
                    DriveVar var = new DriveVar();
                    // The element position j is added to the block number, not the byte offset. A
                    // three-entry buffer at block 5 therefore goes to blocks 5, 6 and 7.
                    var.StartAddress = ParseAddress(Variables[i].StartAddress, j);
                    var.VarType = Variables[i].VarType;
                    var.Buffer = new List<Union_Generic>();
                    var.Buffer.Add(Variables[i].Buffer[j]);
                    NewVarList.Add(var);
                }
            }

            return NewVarList;
        }
        //converts a parameter number and subindex into an address
        private string ParseAddress(string Address, int cvar)
        {
            // Each helper below trims the part it reads from newAddress, so they must run in this
            // order.
            string newAddress = Address.ToUpper();

            //gets the parameter number from the address string
            int parameterNumber = DOFromAddress(ref newAddress);
            //gets the block number from the address string.
            int blockNumber = BlockNumFromAddress(ref newAddress);
            //gets the index element from the address string.
            int indexElement = IndexFromAddress(ref newAddress);
            int subElement = SubElementFromAddress(ref newAddress);
            int matrixElement = 0;

            //iterates through the rest of the string looking for indexes.
            while (newAddress.StartsWith("["))
            {
                int index = IndexFromAddress(ref newAddress);
                if (index > -1) { matrixElement += index; }
            }

            // Only the DO number and the block number are checked here. The index helper returns 0
            // for a missing or unreadable part, never -1; the sub-element helper returns -1 only
            // when no sub-element is given.
            if(parameterNumber == -1 || blockNumber == -1) { throw new ArgumentException("Address is invalid."); }
            if (indexElement == -1) { indexElement = 0; }
            // Extra bracketed indexes are summed. They go onto the sub-element when one was given,
            // and onto the index element otherwise.
            if (subElement == -1) { subElement = 0; indexElement += matrixElement; }
            else { subElement += matrixElement; }

            blockNumber += indexElement + cvar;

            // Each parameter takes 1024 bytes. For example, DO3 at block 10 with sub-element 2 and
            // cvar 1 gives DB11[3074].
            return "DB" + blockNumber.ToString() + "[" + (parameterNumber * 1024 + subElement).ToString() + "]";
        }

        //Go through the string looking for DO#, deleting the string as it goes along.
        private int DOFromAddress(ref string Address)
        {
            if (Address.StartsWith("DO"))
            {
                try
                {
                    string s = "";
                    Address = Address.Substring(2);
                    // A missing "." makes Substring throw, which the catch turns into -1.
                    while (!Address.StartsWith("."))
                    {
                        s += Address.Substring(0, 1);
                        Address = Address.Substring(1);
                    }
                    if (Address.StartsWith(".")) { Address = Address.Substring(1); }
                    int doNumber = int.Parse(s);
                    // DO numbers outside 0 to 511 are rejected with -1.
                    if (doNumber < 0 || doNumber > 511) { doNumber = -1; }
                    return doNumber;
                }
                catch (Exception) { return -1; }
            }
            return -1;
        }

        //Go through greedily looking for an index element in the string (indicated by [x]).
        //Since each element of SINAMICS is 1024 bytes wide, we only care about fixed integers here.
        protected int IndexFromAddress(ref string Address)
        {
            if (Address.StartsWith("["))
            {
                string IndexStr = "";
                Address = Address.Substring(1);

                // An unclosed "[" consumes the rest of the string.
                while (!Address.StartsWith("]") && Address != "")
                {
                    IndexStr += Address.Substring(0, 1);
                    Address = Address.Substring(1);
                }

                if (Address.StartsWith("]")) { Address = Address.Substring(1); }

                int result;
                // Text that is not a number yields 0, not -1.
                if (int.TryParse(IndexStr, out result)) { return result; }
                else { return 0; }
            }
            else { return 0; }
        }

        protected int SubElementFromAddress(ref string Address)
        {
            if (Address.StartsWith("."))
            {
                string IndexStr = "";
                Address = Address.Substring(1);

                // This consumes everything after the "." up to any "[x]" indexes, which are left
                // for the caller to read.
                while (Address != "" && !Address.StartsWith("["))
                {
                    IndexStr += Address.Substring(0, 1);
                    Address = Address.Substring(1);
                }

                if (Address.StartsWith("]")) { Address = Address.Substring(1); }

                int result;
                if (int.TryParse(IndexStr, out result)) { return result; }
                else { return 0; }
            }
            else { return -1; }
        }
    }
}
