/*
 * Speaks Modbus TCP over a socket to read and write holding registers for lists of drive
 * variables. Connect parses the port string for a unit id and word order and opens the socket; Get
 * and Set then turn each DriveVar into one ModbusVar per buffer element. They group those into
 * runs of consecutive registers, send one request per run and wait for the reply whose transaction
 * id matches the Txid field. Get and Set run under LockObject, because the request builders
 * overwrite Txid and the reply loop compares against it. Each public call sets LastError to BUSY
 * first and leaves NONE or a specific error at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneNo;

namespace ModbusComms
{
    public class ModbusProtocol : Protocol
    {
        /// <summary>
        /// Transaction id of the request most recently built; the Get and Set receive loops skip
        /// replies until one carries this value.
        /// </summary>
        private ushort Txid = 0;
        /// <summary>
        /// Unit identifier placed in every request header; Connect may replace it with a number
        /// taken from the port string.
        /// </summary>
        private byte Uid = 0xFF;
        /// <summary>
        /// When true, 32- and 64-bit values are sent and parsed with their 16-bit words in reverse
        /// order; 16-bit values ignore it.
        /// </summary>
        private bool LE = false;

        /// <summary>
        /// Created by Connect, so Get and Set report BADSOCK until Connect has run.
        /// </summary>
        public Interop.PCLSocket sock;

        #region Init
        /// <summary>
        /// Port is a comma list: the first item must be the TCP port and the rest are optional
        /// flags. For example, "502,1,LE" opens port 502, sets Uid to 1 and LE to true. A bad port
        /// throws; a failed open only sets CONNECT.
        /// </summary>
        public override void Connect(string Address, string Port)
        {
            LastError = ErrorCode.BUSY;

            List<string> options = new List<string>();
            options.AddRange(Port.Split(','));

            if(!int.TryParse(options[0], out int Num))
            {
                LastError = ErrorCode.BADARG;
                throw new ArgumentException("Port specified is invalid.");
            }
            // The port entry is removed so the flag loops below can't read it as a unit id.
            options.RemoveAt(0);

            // The first item that parses as a byte becomes the unit id. The break right after the
            // Remove ends the foreach before the changed list is enumerated again.
            foreach(string p in options)
            {
                byte uid;
                if (byte.TryParse(p, out uid))
                {
                    options.Remove(p);
                    Uid = uid;
                    break;
                }
                uid = 0xFF;
            }

            // "LE" is matched case-insensitively; other unknown items are ignored.
            foreach (string p in options)
                if (p.ToUpper() == "LE")
                {
                    options.Remove(p);
                    LE = true;
                    break;
                }

            sock = new Interop.PCLSocket();
            sock.Options = Interop.PCLSocket.SocketOptions.AUTO_RECONNECT | Interop.PCLSocket.SocketOptions.NO_DELAY;
            sock.Open(Address, (ushort)Num);

            // The socket is judged usable only if it reports both directions open; otherwise it is
            // closed and CONNECT is reported without throwing.
            if (!(sock.CanRead() && sock.CanWrite()))
            {
                LastError = ErrorCode.CONNECT;
                sock?.Close();
            }
            else
                LastError = ErrorCode.NONE;
        }

        public override void Disconnect()
        {
            LastError = ErrorCode.BUSY;

            sock?.Close();

            LastError = ErrorCode.NONE;
        }
        #endregion

        #region Packet IO
        #region Read
        /// <summary>
        /// Variables are processed in batches, and a batch whose reply carries an exception code
        /// sets READ but does not stop the later batches. Any exception from the socket or parsing
        /// is caught and reported as READ.
        /// </summary>
        public override void Get(List<DriveVar> Variables)
        {
            lock(LockObject)
            {
                if (sock != null)
                {
                    LastError = ErrorCode.BUSY;

                    // Batches hold at most 50 registers, so each request stays inside one bounded
                    // reply.
                    List<List<ModbusVar>> Vars = SplitVarList(50, DriveVar2ModbusVar(Variables));

                    try
                    {
                        for (int curvar = 0; curvar < Vars.Count; curvar++)
                        {
                            byte[] Pkt;
                            Pkt = BuildReadPacket(Vars[curvar]);
                            sock.Write(Pkt, 0, Pkt.Length);

                            ReceivedHeaderInfo HeaderInfo;
                            // Replies with other transaction ids are read and discarded until the
                            // one answering this request arrives.
                            do
                            {
                                Pkt = ReadPacket();
                                HeaderInfo = ReadHeader(Pkt);
                            } while (HeaderInfo.Txid != Txid);


                            if (HeaderInfo.ErrorCode == 0)
                            {
                                // The whole batch is parsed as the first variable's type. If the
                                // reply holds fewer values than the batch, V[i] throws and the
                                // catch reports READ.
                                List<Union_Generic> V = GetData(Vars[curvar][0].VarType, Pkt);
                                for (int i = 0; i < Vars[curvar].Count; i++)
                                    Vars[curvar][i].Buffer.u64 = V[i].u64;
                            }
                            else
                                LastError = ErrorCode.READ;
                        }

                        // Only a run with no batch error moves BUSY to NONE; a READ set earlier is
                        // kept.
                        if (LastError == ErrorCode.BUSY)
                            LastError = ErrorCode.NONE;

                        return;
                    }
                    catch (Exception ex)
                    {
                        LastError = ErrorCode.READ;
                    }
                }
                else
                    LastError = ErrorCode.BADSOCK;
            }
        }

        /// <summary>
        /// Builds a function 3 request asking for the registers that cover the whole batch. The
        /// fixed length of 6 counts unit id, function code, start address and quantity.
        /// </summary>
        protected byte[] BuildReadPacket(List<ModbusVar> input)
        {
            List<byte> Pkt = new List<byte>();

            Txid = (ushort)NewTXID();
            Pkt.AddRange(Interop.ToByteArray(Txid));                                                    // Transaction ID
            Pkt.Add(0); Pkt.Add(0);                                                                     // Protocol ID
            Pkt.Add(0); Pkt.Add(6);                                                                     // Length
            Pkt.Add(Uid);                                                                               // Unit Identifier
            Pkt.Add((byte)FunctionCode.ReadHoldingRegisters);                                           // Function code
              
            // The start is the base register plus index times registers per value. For example,
            // "100[3]" holding an int (2 registers) starts at 106.
            Pkt.AddRange(Interop.ToByteArray((ushort)(input[0].Address.register + (input[0].Address.index * VarSize(input[0].VarType)))));     // Starting Address
            // For example, three ints ask for 3 × 2 = 6 registers.
            Pkt.AddRange(Interop.ToByteArray((ushort)(input.Count * VarSize(input[0].VarType))));       // Quantity of Registers

            return Pkt.ToArray();
        }

        /// <summary>
        /// Builds a function 16 request carrying every value in the batch. The length byte is
        /// written as a placeholder and corrected after the data is appended.
        /// </summary>
        protected byte[] BuildWritePacket(List<ModbusVar> input)
        {
            List<byte> Pkt = new List<byte>();

            Txid = (ushort)NewTXID();
            Pkt.AddRange(Interop.ToByteArray(Txid));                                                    // Transaction ID
            Pkt.Add(0); Pkt.Add(0);                                                                     // Protocol ID
            Pkt.Add(0); Pkt.Add(6);                                                                     // Length
            Pkt.Add(Uid);                                                                               // Unit Identifier
            Pkt.Add((byte)FunctionCode.WriteMultipleRegisters);                                         // Function code
            
            Pkt.AddRange(Interop.ToByteArray((ushort)(input[0].Address.register + (input[0].Address.index * VarSize(input[0].VarType)))));     // Starting Address
            Pkt.AddRange(Interop.ToByteArray((ushort)(input.Count * VarSize(input[0].VarType))));       // Quantity of Registers
            // The byte count is two bytes per register, e.g. 4 floats give 4 × 2 × 2 = 16.
            Pkt.Add((byte)(input.Count * VarSize(input[0].VarType) * 2));                               // Byte count

            for(int i = 0; i < input.Count; i++)
            {
                // Each 16-bit register goes out as y1 then y0. With LE false, multi-register
                // values are sent from the highest byte down. With LE true, the register order is
                // reversed. GetData applies the inverse mapping, so a value written and read back
                // keeps its bytes.
                switch (VarSize(input[0].VarType))
                {
                    case (1):
                        Pkt.Add(input[i].Buffer.y1);
                        Pkt.Add(input[i].Buffer.y0);
                        break;
                    case (2):
                        Pkt.Add(LE ? input[i].Buffer.y1 : input[i].Buffer.y3);
                        Pkt.Add(LE ? input[i].Buffer.y0 : input[i].Buffer.y2);
                        Pkt.Add(LE ? input[i].Buffer.y3 : input[i].Buffer.y1);
                        Pkt.Add(LE ? input[i].Buffer.y2 : input[i].Buffer.y0);
                        break;
                    case (4):
                        Pkt.Add(LE ? input[i].Buffer.y1 : input[i].Buffer.y7);
                        Pkt.Add(LE ? input[i].Buffer.y0 : input[i].Buffer.y6);
                        Pkt.Add(LE ? input[i].Buffer.y3 : input[i].Buffer.y5);
                        Pkt.Add(LE ? input[i].Buffer.y2 : input[i].Buffer.y4);
                        Pkt.Add(LE ? input[i].Buffer.y5 : input[i].Buffer.y3);
                        Pkt.Add(LE ? input[i].Buffer.y4 : input[i].Buffer.y2);
                        Pkt.Add(LE ? input[i].Buffer.y7 : input[i].Buffer.y1);
                        Pkt.Add(LE ? input[i].Buffer.y6 : input[i].Buffer.y0);
                        break;
                    default:
                        break;
                }
            }

            // Only the low byte of the MBAP length is set. The high byte stays 0, so the payload
            // after the first six bytes must stay under 256 bytes.
            Pkt[5] = (byte)(Pkt.Count - 6);     // Length

            return Pkt.ToArray();
        }

        /// <summary>
        /// Parses data out of the packet.
        /// </summary>
        /// <param name="pkt">The packet to parse.  Must be checked for errors before this.</param>
        /// <returns>List containing objects of various types.</returns>
        private List<Union_Generic> GetData(Type type, byte[] pkt)
        {
            List<Union_Generic> data = new List<Union_Generic>();

            ReceivedHeaderInfo header = ReadHeader(pkt);

            // Data starts after the 7-byte MBAP header, the function code and the byte count.
            int pos = 9;
            Union_Generic U;
            byte[] parts;

            // Replies with an exception code or no data yield an empty list. Otherwise the value
            // count is the data byte count divided by the bytes per value, e.g. 12 bytes of ints
            // give 12 / 4 = 3 values.
            if (header.ErrorCode == 0 && header.MsgLen != 0 && header.RegDataLen != 0)
                for (int count = header.RegDataLen / (VarSize(type) * 2); count > 0; count--)
                {
                    U = new Union_Generic();
                    U.u64 = 0;

                    // Types not listed in any branch leave U at zero. VarSize throws for them
                    // before this point.
                    if (type == typeof(bool) || type == typeof(sbyte) || type == typeof(short))
                    {
                        parts = pkt.Skip(pos).Take(2).ToArray();
                        U.y0 = parts[1];                                                                   // If you add something here, make sure to change the count
                        U.y1 = parts[0];                                                                   //     above and in the NEW PROJECT stuff
                    }
                    else if (type == typeof(int) || type == typeof(float))
                    {
                        parts = pkt.Skip(pos).Take(4).ToArray();
                        U.y0 = (LE ? parts[1] : parts[3]);                                                 // If you add something here, make sure to change the count
                        U.y1 = (LE ? parts[0] : parts[2]);                                                 //     above and in the NEW PROJECT stuff
                        U.y2 = (LE ? parts[3] : parts[1]);                                                 // If you add something here, make sure to change the count
                        U.y3 = (LE ? parts[2] : parts[0]);                                                 //     above and in the NEW PROJECT stuff
                    }
                    else if (type == typeof(long) || type == typeof(double))
                    {
                        parts = pkt.Skip(pos).Take(8).ToArray();
                        U.y0 = (LE ? parts[1] : parts[7]);                                                 // If you add something here, make sure to change the count
                        U.y1 = (LE ? parts[0] : parts[6]);                                                 //     above and in the NEW PROJECT stuff
                        U.y2 = (LE ? parts[3] : parts[5]);                                                 // If you add something here, make sure to change the count
                        U.y3 = (LE ? parts[2] : parts[4]);                                                 //     above and in the NEW PROJECT stuff
                        U.y4 = (LE ? parts[5] : parts[3]);                                                 // If you add something here, make sure to change the count
                        U.y5 = (LE ? parts[4] : parts[2]);                                                 //     above and in the NEW PROJECT stuff
                        U.y6 = (LE ? parts[7] : parts[1]);                                                 // If you add something here, make sure to change the count
                        U.y7 = (LE ? parts[6] : parts[0]);                                                 //     above and in the NEW PROJECT stuff
                    }

                    // Advances by the bytes just consumed, 2 per register.
                    pos += VarSize(type) * 2;
                    data.Add(U);
                }

            return data;
        }
        #endregion

        #region Write
        /// <summary>
        /// Decodes the fixed header of a received packet. For a read reply, byte 8 is the data byte
        /// count; for a write reply, bytes 8–11 echo the start address and register count.
        /// </summary>
        protected ReceivedHeaderInfo ReadHeader(byte[] pkt)
        {
            ReceivedHeaderInfo info = new ReceivedHeaderInfo();

            info.Txid = Interop.U16FromByteArray(pkt.Take(2).ToArray());
            info.ProtoID = Interop.U16FromByteArray(pkt.Skip(2).Take(2).ToArray());
            info.MsgLen = Interop.U16FromByteArray(pkt.Skip(4).Take(2).ToArray());
            info.UnitID = pkt[6];
            // The exception bit is masked off, so an exception reply still reports the function it
            // answers.
            info.FunctionCode = (FunctionCode)(byte)(pkt[7] & (~((byte)FunctionCode.ExceptionFlag)));
            // A function byte of 128 or more marks an exception, and byte 8 then holds the
            // exception code instead of data. For a read, RegDataLen also picks up that code,
            // which is why GetData checks ErrorCode first.
            if (pkt[7] >= (byte)FunctionCode.ExceptionFlag)
                info.ErrorCode = pkt[8];
            else
                info.ErrorCode = 0;

            if(info.FunctionCode == FunctionCode.ReadHoldingRegisters)  // Read functions
            {
                info.RegDataLen = pkt[8];
                info.StartAddr = 0;
                info.RegCount = 0;
            }
            else if(info.FunctionCode == FunctionCode.WriteMultipleRegisters)  // Write functions
            {
                info.RegDataLen = 0;
                info.StartAddr = Interop.U16FromByteArray(pkt.Skip(8).Take(2).ToArray());
                info.RegCount = Interop.U16FromByteArray(pkt.Skip(10).Take(2).ToArray());
            }

            return info;
        }

        /// <summary>
        /// Sends the batches in order and stops at the first reply carrying an exception code,
        /// setting WRITE. Later batches are then not sent. Exceptions during send or receive also
        /// end the call with WRITE.
        /// </summary>
        public override void Set(List<DriveVar> Variables)
        {
            lock(LockObject)
            {
                if(sock != null)
                {
                    LastError = ErrorCode.BUSY;

                    // Uses the same batching as Get, so the same addresses give the same request
                    // layout.
                    List<List<ModbusVar>> Vars = SplitVarList(50, DriveVar2ModbusVar(Variables));

                    try
                    {
                        for (int curvar = 0; curvar < Vars.Count; curvar++)
                        {
                            byte[] Pkt;
                            Pkt = BuildWritePacket(Vars[curvar]);
                            sock.Write(Pkt, 0, Pkt.Length);

                            ReceivedHeaderInfo HeaderInfo;
                            do
                            {
                                Pkt = ReadPacket();
                                HeaderInfo = ReadHeader(Pkt);
                            } while (HeaderInfo.Txid != Txid);

                            // The echoed start address and count are not compared; only the
                            // exception code decides success.
                            if (HeaderInfo.ErrorCode != 0)
                            {
                                LastError = ErrorCode.WRITE;
                                return;
                            }
                        }


                        if (LastError == ErrorCode.BUSY)
                            LastError = ErrorCode.NONE;

                        return;
                    }
                    catch (Exception ex)
                    {
                        LastError = ErrorCode.WRITE;
                    }
                }
                else
                    LastError = ErrorCode.BADSOCK;
            }
        }
        #endregion
        #endregion
        #region Utility
        #region ParseAddress
        /// <summary>
        /// Register is the numeric base address; index counts values from it, not registers. The
        /// byte offset is worked out later with VarSize.
        /// </summary>
        protected struct ModbusAddress
        {
            public ushort register;
            public uint index;
        }

        /// <summary>
        /// Accepts "REG" or "REG[IDX]", e.g. "40[2]" gives register 40 and index 2, and "40" gives
        /// index 0. A malformed part or a sum over 65535 throws.
        /// </summary>
        protected ModbusAddress ParseAddress(string Address)
        {
            int register, index;
            ModbusAddress retVal = new ModbusAddress();
            string String = Address.ToUpper();

            // RegisterFromAddress consumes the digits in front of "[" from String, so
            // IndexFromAddress sees only the bracketed rest.
            register = RegisterFromAddress(ref String);
            index = IndexFromAddress(ref String);

            if (register == -1 || index == -1)
                throw new ArgumentException("Address is invalid.");

            if (register + index > ushort.MaxValue)
                throw new ArgumentOutOfRangeException("Address specified is outside of allowable range.");

            retVal.register = (ushort)register;
            retVal.index = (uint)index;
            return retVal;
        }

        /// <summary>
        /// Takes every character up to "[" or the end and parses it. Anything non-numeric, or a
        /// value outside 0–65535, returns -1 instead of throwing.
        /// </summary>
        protected int RegisterFromAddress(ref string Address)
        {
            try
            {
                string sourcenum = "";
                while (Address != "" && !Address.StartsWith("["))
                {
                    sourcenum += Address.Substring(0, 1);
                    Address = Address.Substring(1);
                }
                int num = int.Parse(sourcenum);
                if (num < 0 || num > ushort.MaxValue)
                    num = -1;
                return num;
            }
            catch (Exception ex)
            {
                return -1;
            }
        }

        /// <summary>
        /// Expects the remaining text to be "[n]" or empty, and an empty rest means index 0. Any
        /// other rest throws NotImplementedException, which the catch below turns into -1, as it
        /// does for a non-numeric index.
        /// </summary>
        protected int IndexFromAddress(ref string Address)
        {
            try
            {
                string sourcenum = "";
                if (Address.StartsWith("[") && Address.EndsWith("]"))
                {
                    Address = Address.Substring(1, Address.Length - 2);
                    while (Address != "")
                    {
                        sourcenum += Address.Substring(0, 1);
                        Address = Address.Substring(1);
                    }
                }
                else if (Address != "")
                    throw new NotImplementedException("Address format of '" + Address + "' is not supported.");
                else
                    sourcenum = "0";

                int num = int.Parse(sourcenum);
                // 65536 passes here, but ParseAddress rejects any register plus index above 65535.
                if (num < 0 || num > ushort.MaxValue + 1)
                    num = -1;
                return num;
            }
            catch (Exception ex)
            {
                return -1;
            }
        }
        #endregion

        /// <summary>
        /// A new batch starts when adding a value would pass Size registers, or when the base
        /// register changes or the index does not follow on. Values with the same register and
        /// consecutive indexes share one batch and are addressed from the first one's index.
        /// </summary>
        protected List<List<ModbusVar>> SplitVarList(int Size, List<ModbusVar> input)  // Size = number of registers per packet
        {
            List<List<ModbusVar>> Vars = new List<List<ModbusVar>>();
            int buffersize = 0;
            ModbusAddress baseaddress = new ModbusAddress();
            List<ModbusVar> curlist = null;

            for (int i = 0; i < input.Count; i++)
            {
                if (curlist == null)
                {
                    curlist = new List<ModbusVar>();
                    baseaddress = input[i].Address;
                }

                // A value joins the current batch only if it fits the register budget, shares the
                // base register and has the next index. The index must equal the base index plus
                // the number of values already in the batch.
                if ((buffersize + VarSize(input[i].VarType) <= Size) && (input[i].Address.register == baseaddress.register)
                    && (input[i].Address.index == baseaddress.index + (uint)curlist.Count))
                    buffersize += VarSize(input[i].VarType);
                else
                {
                    // The finished batch is stored and the current value starts a new one as its
                    // base.
                    Vars.Add(curlist);
                    curlist = new List<ModbusVar>();
                    baseaddress = input[i].Address;
                    buffersize = 0;
                }

                curlist.Add(input[i]);
            }

            if (curlist != null)
                Vars.Add(curlist);

            return Vars;
        }

        /// <summary>
        /// Expands each DriveVar into one ModbusVar per buffer element. For example, "100[2]" with
        /// three elements gives indexes 2, 3 and 4 on register 100. Invalid addresses throw from
        /// ParseAddress.
        /// </summary>
        protected List<ModbusVar> DriveVar2ModbusVar(List<DriveVar> input)
        {
            List<ModbusVar> output = new List<ModbusVar>();
            ModbusVar var;
            ModbusAddress address;

            for (int i = 0; i < input.Count; i++)
            {
                address = ParseAddress(input[i].StartAddress);

                for (int j = 0; j < input[i].Buffer.Count; j++)
                {
                    var = new ModbusVar();
                    var.Address = address;
                    // ModbusAddress is a struct, so this offset changes only this ModbusVar's copy
                    // of the address.
                    var.Address.index += (uint)j;
                    var.VarType = input[i].VarType;
                    var.Buffer = input[i].Buffer[j];

                    output.Add(var);
                }
            }

            return output;
        }

        /// <summary>
        /// Waits for a packet to arrive on socket and returns a byte[] containing it.
        /// </summary>
        protected byte[] ReadPacket()     // returns null on error
        {
            List<byte> pkt = new List<byte>();
            // Room for the 6-byte MBAP prefix plus the largest length that fits one byte. The
            // whole buffer is returned, so bytes past the packet end are unused.
            byte[] buf = new byte[6 + byte.MaxValue];
            sock.Read(buf, 0, 6);
            // The MBAP length field is bytes 4 and 5, high byte first, and counts the bytes after
            // it, unit id included.
            int len = ((buf[4] << 8) + buf[5]);
            if (len > (byte.MaxValue) || len < 0)
                return null;

            // Appends the rest of the packet after the prefix. A null return makes ReadHeader
            // throw, which Get and Set catch.
            sock.Read(buf, 6, len);

            return buf;
        }
        /// <summary>
        /// Returns the size in 16-bit registers of the given variable type.  If not implemented then throws.
        /// </summary>
        protected int VarSize(Type type)
        {
            // The type-to-size mapping must match the branches in GetData and the byte mapping in
            // BuildWritePacket.
            if (type == typeof(void))
                return 0;
            else if (type == typeof(bool) || type == typeof(sbyte) || type == typeof(short))
                return 1;
            else if (type == typeof(int) || type == typeof(float))
                return 2;
            else if (type == typeof(long) || type == typeof(double))
                return 4;
            else
                throw new NotImplementedException("Given type not implemented.");
        }
        #endregion

        #region ModbusVar
        /// <summary>
        /// One value to transfer: its parsed address, its 64-bit buffer and the type that fixes how
        /// many registers it spans.
        /// </summary>
        protected class ModbusVar
        {
            public ModbusAddress Address;
            public Union_Generic Buffer;
            public Type VarType;

            public ModbusVar()
            {
                this.Buffer = new Union_Generic();
                this.Buffer.u64 = 0;
                this.Address = new ModbusAddress();
                this.VarType = typeof(void);
            }
        }
        #endregion

        #region Header Info
        /// <summary>
        /// Only ReadHoldingRegisters and WriteMultipleRegisters are sent or decoded; ReadHeader
        /// leaves the data fields unset for any other code.
        /// </summary>
        protected enum FunctionCode : byte
        {
            ReadCoils = 1,
            ReadDiscreteInputs = 2,
            ReadHoldingRegisters = 3,
            ReadInputRegisters = 4,
            WriteSingleCoil = 5,
            WriteSingleRegister = 6,
            ReadExceptionStatus = 7,
            Diagnostics = 8,
            GetCommEventCtr = 11,
            GetCommEventLog = 12,
            WriteMultipleCoils = 15,
            WriteMultipleRegisters = 16,
            ReportServerID = 17,
            ReadFileRecord = 20,
            WriteFileRecord = 21,
            MaskWriteRegister = 22,
            ReadWriteMultipleRegisters = 23,
            ReadFIFOQueue = 24,
            ExceptionFlag = 128 // Adding this to any of the above will signal an exception, with error codes below:
        }
        /*Code Name          Meaning
        01 Illegal function 
        02 Illegal data address 
        03 Illegal data value 
        04 Slave device failure 
        05 Acknowledge 
        06 Slave device busy 
        08 Memory parity error 
        0A Gateway path unavailable 
        0B Gateway target device failed to respond*/
        protected class ReceivedHeaderInfo
        {
            /// <summary>
            /// Filled by ReadHeader. RegDataLen applies to read replies, StartAddr and RegCount
            /// apply to write replies, and ErrorCode is 0 unless the exception bit was set.
            /// </summary>
            public ushort Txid;
            public ushort ProtoID;
            public ushort MsgLen;
            public byte UnitID;
            public FunctionCode FunctionCode;
            public byte ErrorCode;
            public byte RegDataLen;
            public ushort StartAddr;
            public ushort RegCount;
        }
        #endregion
    }
}
