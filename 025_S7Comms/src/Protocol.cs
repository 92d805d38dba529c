/*
 * Speaks the S7 protocol over a TCP socket wrapped in TPKT and COTP framing. Connect splits the
 * port string into the TCP port and two TSAPs. S7Connect then opens the socket, exchanges a COTP
 * connect request and confirm, and sends a setup request whose reply must pass S7ConnectResult.
 * Status becomes Connected only from that COTP confirm. Get and Set hold LockObject, require
 * Connected, expand each DriveVar into one S7Var per buffer element, send them in groups of five,
 * and skip replies until one carries the Txid that BuildPacket just stored. Errors inside their
 * send-and-receive loops are caught and reported through LastError, while a missing connection
 * throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneNo;
using static BelneNo.Interop;

namespace S7Comms
{
    /// <summary>
    /// Header fields of a reply, as ReadHeader takes them from fixed offsets of a packet whose TPKT
    /// and COTP bytes have already been removed.
    /// </summary>
    public class ReceivedHeaderInfo
    {
        public UInt16 ParamLen;
        public UInt16 DataLen;
        public UInt16 Txid;
        public byte ErrorClass;
        public byte ErrorCode;
        public byte ItemCount;
    }

    /// <summary>
    /// One scalar to transfer: where it lives, its value as a Union_Generic whose bytes y0 to y7
    /// are read and written directly, and the .NET type that picks the encoding and size. The
    /// defaults give a zero value and void, for which VarSize returns 0.
    /// </summary>
    public class S7Var
    {
        public S7Address Address;
        public Union_Generic Buffer;
        public Type VarType;
        public S7Var()
        {
            Buffer = new Union_Generic();
            Buffer.u64 = 0UL;
            Address = new S7Address();
            VarType = typeof(void);
        }
    }

    public class S7Protocol : Protocol
    {
        /// <summary>
        /// Transport size codes found in read replies; GetData uses them to turn an item's length
        /// field into a byte count.
        /// </summary>
        private enum InTSize : byte
        {
            Bit = 0x03,
            ByteWordDword = 0x04,
            OctetString = 0x09,
            IntDint = 0x05,
            Real = 0x07
        }

        /// <summary>
        /// Created by S7Connect and used by every later read and write; Disconnect closes it.
        /// </summary>
        public Interop.PCLSocket sock;

        /// <summary>
        /// ConnectionCheck lets Get and Set run only while this is Connected.
        /// </summary>
        public TPKT.Status Status = TPKT.Status.None;
        /// <summary>
        /// Id of the most recent request built by BuildPacket; Get and Set discard replies carrying
        /// any other id.
        /// </summary>
        protected UInt16 Txid = 0;

        /// <summary>
        /// Port must hold three comma-separated parts: TCP port, destination TSAP and source TSAP.
        /// Each TSAP that parses as a decimal UInt16 is converted as a number; otherwise its text
        /// is handed to Interop.ToByteArray. For example, "102,258,256" uses port 102 with TSAP
        /// values 258 and 256. Fewer than three parts throw IndexOutOfRangeException.
        /// </summary>
        public override void Connect(string Address, string Port)
        {            
            byte[] dst_tsap;
            byte[] src_tsap;
            UInt16 tmp;

            string[] temp = Port.Split(',');
            if (UInt16.TryParse(temp[1], out tmp))
                dst_tsap = ToByteArray(tmp);
            else
                dst_tsap = ToByteArray(temp[1]);

            if (UInt16.TryParse(temp[2], out tmp))
                src_tsap = ToByteArray(tmp);
            else
                src_tsap = ToByteArray(temp[2]);

            this.S7Connect(Address, temp[0], dst_tsap, src_tsap);            
        }

        protected void S7Connect(string Address, string Port, byte[] dst_tsap, byte[] src_tsap)
        {
            // This remains the error if an exception escapes part way; only the full sequence
            // reaches NoError at the end.
            LastError = ErrorCode.InvalidPayload; // Placeholder.
            int port;
            if (!int.TryParse(Port, out port))
            {
                LastError = ErrorCode.InvalidArgument;
                throw new ArgumentException("Port specified is invalid.");
            }

            sock = new PCLSocket();
            sock.Options = PCLSocket.SocketOptions.DisableNagle | PCLSocket.SocketOptions.NoDelay;
            sock.Open(Address, (UInt16)port);

            if (!sock.CanRead() || !sock.CanWrite())
            {
                Status = TPKT.Status.ConnectFailure;
                LastError = ErrorCode.ConnectionFailure;
            }

            // ConnectResult expects the reply as ReadTPKT returns it, starting at the COTP length
            // byte, so the raw TPKT read is used here rather than ReadPacket.
            byte[] data = TPKT.ConnectRequestPacket(dst_tsap, src_tsap);
            sock.Write(data, 0, data.Length);

            data = this.ReadTPKT();

            Status = TPKT.ConnectResult(data);
            if (Status != TPKT.Status.Connected)
            {
                this.sock.Close();
                LastError = ErrorCode.ConnectionFailure;
                return;
            }

            // A setup request the device rejects fails the connect like a refused transport.
            data = TPKT.BuildDataPacket(this.S7ConnectPacket());
            sock.Write(data, 0, data.Length);
            // ReadPacket strips the three COTP data bytes so S7ConnectResult sees the S7 header at
            // offset 0.
            data = this.ReadPacket();
            if (!this.S7ConnectResult(data))
            {
                this.sock.Close();
                Status = TPKT.Status.ConnectFailure;
                LastError = ErrorCode.ConnectionFailure;
                return;
            }

            LastError = ErrorCode.NoError;
        }

        /// <summary>
        /// Fixed setup request. The first ten bytes follow BuildPacket's header layout with Txid 0,
        /// parameter length 8 and data length 0, which matches the eight parameter bytes after
        /// them; S7ConnectResult accordingly requires a reply with Txid 0.
        /// </summary>
        private byte[] S7ConnectPacket()
        {
            List<byte> rval = new List<byte>();
            rval.Add(0x32);
            rval.Add(0x01);
            rval.Add(0x00);
            rval.Add(0x00);
            rval.Add(0x00);
            rval.Add(0x00);
            rval.Add(0x00);
            rval.Add(0x08);

            rval.Add(0x00);
            rval.Add(0x00);
            rval.Add(0xF0);
            rval.Add(0x00);
            rval.Add(0x00);
            rval.Add(0x01);
            rval.Add(0x00);
            rval.Add(0x01);
            rval.Add(0x01);
            rval.Add(0xE0);

            return rval.ToArray();
        }

        /// <summary>
        /// Needs at least 15 bytes, which covers every offset ReadHeader touches. The reply fails
        /// on a non-zero Txid, an empty parameter part, or any error class or code.
        /// </summary>
        private bool S7ConnectResult(byte[] pkt) // Protocol Data Units?
        {
            if (pkt.Length < 15)
                return false;

            ReceivedHeaderInfo info = this.ReadHeader(pkt);
            if (info.Txid != 0x0000 || info.ParamLen == 0x00 || info.ErrorCode != 0x00 || info.ErrorClass != 0x00)
                return false;

            return true;
        }

        /// <summary>
        /// Closes the socket when one was opened and marks the protocol NotConnected, so later Get
        /// and Set calls fail ConnectionCheck until a new Connect.
        /// </summary>
        public override void Disconnect()
        {
            LastError = ErrorCode.InvalidPayload; // Placeholder.
            if (this.sock != null)
            {
                this.sock.Close();
            }
            Status = TPKT.Status.NotConnected;
            LastError = ErrorCode.NoError;
        }

        /// <summary>
        /// Called inside the lock but before the try in Get and Set, so its exception reaches the
        /// caller with LastError left at NotConnected.
        /// </summary>
        private void ConnectionCheck()
        {
            if (this.Status != TPKT.Status.Connected)
            {
                LastError = ErrorCode.NotConnected;
                throw new InvalidOperationException("Not connected to remote host.");
            }
        }

        /// <summary>
        /// Reads all variables in request groups of five. For example, 12 values become groups of
        /// 5, 5 and 2, each sent as its own read job. A socket or decoding exception is swallowed
        /// and leaves ReceiveError; groups read before the failure keep their new values.
        /// </summary>
        public override void Get(List<DriveVar> Variables)
        {
            lock (LockObject)
            {
                LastError = ErrorCode.InvalidPayload; // Placeholder.

                this.ConnectionCheck();

                // Setup groups of variables(packets) that can be sent.
                List<List<S7Var>> groups = this.SplitVarList(5, this.DriveVar2S7Var(Variables));

                try
                {
                    for (int i = 0; i < groups.Count; i++)
                    {
                        byte[] data = TPKT.BuildDataPacket(this.BuildPacket(FunctionCode.Read, groups[i]));
                        sock.Write(data, 0, data.Length);
                        ReceivedHeaderInfo info;
                        do // There's some bug where the PLC sends back anothing packet immediately for some reason. Below fixes it.
                        {
                            data = this.ReadPacket();
                            // Replies whose Txid differs from the one BuildPacket just set are
                            // read and dropped; the loop has no limit of its own and ends only on
                            // a match or an exception.
                            info = ReadHeader(data);
                        } while (info.Txid != Txid);
                        // GetData yields one value per item the reply reports, in request order.
                        // Each value is stored into the matching S7Var's Buffer, which
                        // DriveVar2S7Var took from the caller's DriveVar buffer.
                        List<Union_Generic> values = this.GetData(data);
                        for (int g = 0; g < values.Count; g++)
                        {
                            groups[i][g].Buffer.u64 = values[g].u64;
                        }
                    }

                    LastError = ErrorCode.NoError;
                }
                catch (Exception ex)
                {
                    LastError = ErrorCode.ReceiveError;
                }
            }
        }

        /// <summary>
        /// Decodes a read reply. Items start at offset 14, each laid out as return code, transport
        /// size, 16-bit length and data. All ItemCount slots are created first, so a reply with an
        /// error class or code, or with zero parameter or data length, still yields that many
        /// values, left as constructed.
        /// </summary>
        private List<Union_Generic> GetData(byte[] pkt)
        {
            List<Union_Generic> rval = new List<Union_Generic>();
            ReceivedHeaderInfo info = ReadHeader(pkt);
            for (int i = 0; i < info.ItemCount; i++)
                rval.Add(new Union_Generic());

            if (info.ErrorClass == 0 && info.ErrorCode == 0 && info.ItemCount != 0 && info.ParamLen != 0 && info.DataLen != 0)
            {
                int index = 14;
                for (int v = 0; v < info.ItemCount; v++)
                {
                    // The length field's unit depends on the transport size, so it is divided down
                    // to a byte count. For example, ByteWordDword with length 32 becomes 4 bytes.
                    InTSize itemts = (InTSize)pkt[index + 1];
                    ushort itemLength = U16FromByteArray(pkt.Skip(index + 2).Take(2).ToArray());
                    switch (itemts)
                    {
                        case InTSize.Bit:
                            // A bit item's length counts its one bit, which takes one data byte.
                            break;
                        case InTSize.IntDint:
                            itemLength /= 4;
                            break;
                        case InTSize.Real:
                            itemLength /= 2;
                            break;
                        default:
                            // Lengths in bits are cut down to byte counts: 16 bits becomes 2 bytes.
                            itemLength /= 8;
                            break;
                    }


                    rval[v].u64 = 0;

                    // Data bytes come most significant first. For four bytes the first goes to y3
                    // and the last to y0, the same order the 8-byte loop produces by shifting each
                    // new byte in at the low end.
                    if (itemLength == 1)
                    {
                        // For example, a one-byte item at offset 14 is read from byte 18, and
                        // after the increment below the next item starts at 20.
                        rval[v].y0 = pkt[index + 4];
                        itemLength++; // Item length is expected to be and even number of bytes
                    }
                    else if (itemLength == 2)
                    {
                        rval[v].y1 = pkt[index + 4];
                        rval[v].y0 = pkt[index + 5];
                    }
                    else if (itemLength == 4)
                    {
                        rval[v].y3 = pkt[index + 4];
                        rval[v].y2 = pkt[index + 5];
                        rval[v].y1 = pkt[index + 6];
                        rval[v].y0 = pkt[index + 7];
                    }
                    else if (itemLength == 8)
                    {
                        for (int b = 0; b < 8; b++)
                            rval[v].u64 = (rval[v].u64 << 8) | pkt[index + 4 + b];
                    }
                    // Lengths other than 1, 2, 4 or 8 still move the cursor but leave the value at
                    // zero.
                    index += 4 + (int)itemLength;
                }
            }

            return rval;
        }

        /// <summary>
        /// Writes all variables as write jobs in groups of five. The first group whose reply fails
        /// WriteSuccess stops the loop with WriteError; groups sent before it are not undone. An
        /// exception also ends with WriteError.
        /// </summary>
        public override void Set(List<DriveVar> Variables)
        {
            lock (LockObject)
            {
                LastError = ErrorCode.InvalidPayload; // Placeholder.

                this.ConnectionCheck();

                // Setup groups of variables(packets) that can be sent.
                List<List<S7Var>> groups = this.SplitVarList(5, this.DriveVar2S7Var(Variables));

                try
                {
                    for (int i = 0; i < groups.Count; i++)
                    {
                        byte[] data = TPKT.BuildDataPacket(this.BuildPacket(FunctionCode.Write, groups[i]));
                        sock.Write(data, 0, data.Length);
                        ReceivedHeaderInfo info;
                        do // There's some bug where the PLC sends back anothing packet immediately for some reason. Below fixes it.
                        {
                            data = this.ReadPacket();
                            info = ReadHeader(data);
                        } while (info.Txid != Txid);
                        if (!WriteSuccess(data))
                        {
                            this.LastError = ErrorCode.WriteError;
                            return;
                        }
                    }

                    LastError = ErrorCode.NoError;
                }
                catch (Exception ex)
                {
                    LastError = ErrorCode.WriteError;
                }
            }
        }

        /// <summary>
        /// ReadHeader, WriteSuccess and GetData count their offsets from the first byte kept here.
        /// </summary>
        public byte[] ReadPacket()
        {
            byte[] data = this.ReadTPKT().Skip(3).ToArray(); // Eat the COTP bits for now. Will need for data packets.            
            return data; // The ReadTPKT will return the entire packet without the length code. But any COTP packet will return 0x2 0xF0 0x80 for fixed length last fragment.
        }

        /// <summary>
        /// Reads one TPKT frame. A single read takes the 4-byte header, whose bytes 2 and 3 give
        /// the frame length including those four bytes. A loop then reads the body, because a
        /// socket read may return fewer bytes than asked. For example, length 22 leaves 18 body
        /// bytes, which are returned without the header.
        /// </summary>
        public byte[] ReadTPKT()
        {
            byte[] rval = new byte[4];
            int count = 0;

            // Occasional a packet may be late, so give wait here instead of upon each read of partial worked poorly.
            // Read waits for the four header bytes up to the socket's receive timeout; it returns
            // zero only when the peer has closed the connection, which the check below rejects.
            count = sock.Read(rval, 0, 4);

            if (count != 4)
                throw new Exception("Socket read failure.");

            UInt16 rlen = U16FromByteArray(rval.Skip(2).ToArray());
            // A length below 4 is rejected here because rlen - 4 would give a negative array size.
            if (rlen < 4)
                throw new Exception("Socket read failure.");
            rval = new byte[rlen - 4];
            int offset = 0;
            while (offset < rval.Length)
            {
                count = sock.Read(rval, offset, rval.Length - offset);
                // A read of zero or fewer bytes ends the frame as a failure instead of looping
                // forever on a closed stream.
                if (count <= 0)
                    throw new Exception("Socket read failure.");
                offset += count;
            }

            return rval;
        }

        /// <summary>
        /// A write reply passes only if its job type byte at offset 1 is 0x03, the header reports
        /// no error, and every item's one-byte return code from offset 14 on is 0xFF. For example,
        /// two items need bytes 14 and 15 to be 0xFF.
        /// </summary>
        public bool WriteSuccess(byte[] pkt)
        {            
            if (pkt[1] != 0x03)
                return false;

            ReceivedHeaderInfo info = this.ReadHeader(pkt);
            if (info.ErrorClass != 0 || info.ErrorCode != 0)
                return false;

            for (int i = 0; i < info.ItemCount; i++)
            {
                if (pkt[i + 14] != 0xFF)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Offsets match a reply with TPKT and COTP removed: Txid at 4-5, parameter length at 6-7,
        /// data length at 8-9, error class and code at 10 and 11, and item count at 13. Byte 12 is
        /// not read.
        /// </summary>
        public ReceivedHeaderInfo ReadHeader(byte[] pkt)
        {
            ReceivedHeaderInfo rval = new ReceivedHeaderInfo();
            rval.Txid = U16FromByteArray(pkt.Skip(4).Take(2).ToArray());
            rval.ParamLen = U16FromByteArray(pkt.Skip(6).Take(2).ToArray());
            rval.DataLen = U16FromByteArray(pkt.Skip(8).Take(2).ToArray());
            rval.ErrorClass = pkt[10];
            rval.ErrorCode = pkt[11];
            rval.ItemCount = pkt[13];

            return rval;
        }

        /// <summary>
        /// Cuts input into consecutive groups of Size, with a smaller last group for any remainder;
        /// the extra pass adds nothing when the count divides evenly. With Size 5, 12 items give 5,
        /// 5 and 2, and 10 items give 5 and 5. An empty list gives no groups, so Get and Set then
        /// send nothing and report NoError. Size 0 throws DivideByZeroException.
        /// </summary>
        public List<List<S7Var>> SplitVarList(int Size, List<S7Var> input)
        {
            List<List<S7Var>> rval = new List<List<S7Var>>();
            List<S7Var> group;
            int groups = (input.Count / Size); // Rounds down.
            for (int i = 0; i < groups + 1; i++)
            {
                group = new List<S7Var>();
                if (i == groups && groups * Size < input.Count)
                {
                    for (int g = 0; g < input.Count % Size; g++)
                    {
                        group.Add(input[i * Size + g]);
                    }
                    rval.Add(group);
                }
                else if (i < groups)
                {
                    for (int g = 0; g < Size; g++)
                    {
                        group.Add(input[i * Size + g]);
                    }
                    rval.Add(group);
                }
            }
            return rval;
        }

        /// <summary>
        /// Expands each DriveVar into one S7Var per buffer element, all starting from the
        /// DriveVar's parsed address. Element v is moved on by v times the element size in bits, or
        /// by v bits for bool; for int, element 2 adds 64. A failure in any step calls
        /// Debugger.Break and returns null for the whole list rather than a partial one.
        /// </summary>
        public List<S7Var> DriveVar2S7Var(List<DriveVar> input)
        {
            List<S7Var> rval = new List<S7Var>();
            S7Var variable;
            S7Address addr;
            for (int i = 0; i < input.Count; i++)
            {
                try
                {
                    addr = this.ParseAddress(input[i].StartAddress, input[i].VarType);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debugger.Break();
                    return null;
                }

                for (int v = 0; v < input[i].Buffer.Count; v++)
                {
                    variable = new S7Var();
                    variable.Address = addr;
                    try
                    {
                        variable.VarType = input[i].VarType;
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debugger.Break();
                        return null;
                    }
                    try
                    {
                        variable.Address.index += (uint)(input[i].VarType == typeof(bool) ? (v * this.VarSize(variable.VarType)) : (v * this.VarSize(variable.VarType) * 8));
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debugger.Break();
                        return null;
                    }
                    try
                    {
                        variable.Buffer = input[i].Buffer[v];
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Debugger.Break();
                        return null;
                    }
                    rval.Add(variable);
                }
            }


            return rval;
        }

        /// <summary>
        /// Parses an area prefix, a block number, an optional bracketed index and an optional
        /// second bracketed element index, turning indexes into bit offsets. For non-bool types
        /// they are multiplied by 8, the second also by VarSize. For example, "db5[10]" as int
        /// gives area DB, block 5 and index 80, and "DB5[10][2]" gives 80 + 2*4*8 = 144. For bool
        /// the first index is used as a bit number as written.
        /// </summary>
        private S7Address ParseAddress(string Address, Type type)
        {
            int block, index;
            S7Address rval = new S7Address();
            string tmp = Address.ToUpper(); // Just to be safe.
            rval.area = this.AreaFromAddress(ref tmp);
            block = this.BlockNumFromAddress(ref tmp);
            index = type == typeof(bool) ? this.IndexFromAddress(ref tmp) : this.IndexFromAddress(ref tmp) * 8;
            if (tmp.StartsWith("["))
            {
                index += type == typeof(bool) ? this.IndexFromAddress(ref tmp) * this.VarSize(type) : this.IndexFromAddress(ref tmp) * this.VarSize(type) * 8; // * 8 to make index bit offset rather than byte offset.
            }
            // A block outside 0 to 65535 comes back from BlockNumFromAddress as -1 and is rejected
            // here.
            if (block == -1 || index == -1)
                throw new ArgumentException("Address is invalid.");
            rval.blocknum = (UInt16)block;
            rval.index = (UInt32)index;

            return rval;
        }

        /// <summary>
        /// Each known two-letter prefix is removed from Address, which is passed by reference so
        /// the next parser starts right after it.
        /// </summary>
        protected S7Area AreaFromAddress(ref string Address)
        {
            if (Address.StartsWith("CT"))
            {
                Address = Address.Substring(2);
                return S7Area.CT;
            }
            else if (Address.StartsWith("DB"))
            {
                Address = Address.Substring(2);
                return S7Area.DB;
            }
            else if (Address.StartsWith("MK"))
            {
                Address = Address.Substring(2);
                return S7Area.MK;
            }
            else if (Address.StartsWith("PA"))
            {
                Address = Address.Substring(2);
                return S7Area.PA;
            }
            else if (Address.StartsWith("PE"))
            {
                Address = Address.Substring(2);
                return S7Area.PE;
            }
            else if (Address.StartsWith("TM"))
            {
                Address = Address.Substring(2);
                return S7Area.TM;
            }
            else
                throw new ArgumentException("Memory area in address specified is invalid.");
        }

        /// <summary>
        /// Consumes characters up to the first [ or the end and parses them as a decimal int. For
        /// example, "12[3]" returns 12 and leaves "[3]". An empty or non-numeric block, as in
        /// "[3]", makes Int32.Parse throw.
        /// </summary>
        protected int BlockNumFromAddress(ref string Address)
        {
            string value = "";
            while (Address != "" && !Address.StartsWith("["))
            {
                value += Address.Substring(0, 1);
                Address = Address.Substring(1);
            }
            int rval = Int32.Parse(value);

            if (rval < 0 || rval > 65535)
                rval = -1;
            return rval;
        }

        /// <summary>
        /// Reads one bracketed number and removes it, brackets included, from Address. With nothing
        /// left it returns 0, and any other text without a leading [ throws
        /// NotImplementedException. An empty pair [] makes Int32.Parse throw.
        /// </summary>
        protected int IndexFromAddress(ref string Address)
        {
            string value = "";
            if (Address.StartsWith("["))
            {
                Address = Address.Substring(1); // Remove leading [
                while (Address != "" && !Address.StartsWith("]"))
                {
                    value += Address.Substring(0, 1);
                    Address = Address.Substring(1);
                }
                if (Address.StartsWith("]")) // Remove trailing ] unless reached end of path ex: dev.test.xyz  -- No address to find
                    Address = Address.Substring(1); // Remove trailing]
            }
            else
            {
                if (Address != "")
                    throw new NotImplementedException("Address format of '" + Address + "' is not supported.");
                else
                    value = "0";
            }
            int rval = Int32.Parse(value);

            // 16777215 is the largest value a 3-byte field can hold, which is the width of the
            // address BuildParamList writes.
            if (rval < 0 || rval > 16777215)
                rval = -1;
            return rval;
        }

        /// <summary>
        /// Builds an S7 job: ten header bytes, function code, item count, the parameter items, then
        /// data for writes only. Each call takes an id from NewTXID and stores it in Txid for the
        /// reply match in Get and Set. The parameter length counts the item bytes plus the function
        /// code and item count bytes; three items of 12 bytes give 38.
        /// </summary>
        private byte[] BuildPacket(FunctionCode code, List<S7Var> vars)
        {
            List<byte> rval = new List<byte>();
            rval.Add(0x32); // Protocol Identifier.
            rval.Add(0x01); // Job Type, Request
            rval.Add(0x00); // Reserved -- always 0x0000
            rval.Add(0x00); // Depending on the job may be useful to split the job over multiple messages :\

            this.Txid = (ushort)this.NewTXID();            
            rval.AddRange(ToByteArray((UInt16)Txid)); // TX id.
            byte[] temp = this.BuildParamList(vars);
            rval.AddRange(ToByteArray((UInt16)(temp.Length + 2))); // Parameter length
            byte[] data = (code == FunctionCode.Write ? this.BuildDataList(vars) : new byte[0]);
            rval.AddRange(Interop.ToByteArray((UInt16)data.Length)); // Data length
            rval.Add((byte)code); // Function code
            rval.Add((byte)vars.Count);

            rval.AddRange(temp);
            rval.AddRange(data);
            return rval.ToArray();
        }

        /// <summary>
        /// Emits 12 bytes per variable: three fixed lead bytes, transport 1 for bool or 2
        /// otherwise, and a 2-byte element count equal to the value's size in bytes, with unlisted
        /// types counting 4. Then come the block number, the area and a 3-byte start address in
        /// bits.
        /// </summary>
        private byte[] BuildParamList(List<S7Var> input)
        {
            List<byte> rval = new List<byte>();
            for (int i = 0; i < input.Count; i++)
            {
                rval.Add(0x12);
                rval.Add(0x0A);
                rval.Add(0x10);
                if (input[i].VarType == typeof(bool))
                    rval.Add(0x01);
                else
                    rval.Add(0x02);

                rval.Add(0x00);

                if (input[i].VarType == typeof(bool) || input[i].VarType == typeof(sbyte))
                    rval.Add(0x01);
                else if (input[i].VarType == typeof(short))
                    rval.Add(0x02);
                else if (input[i].VarType == typeof(long) || input[i].VarType == typeof(double))
                    rval.Add(0x08);
                else
                    rval.Add(0x04);

                rval.AddRange(Interop.ToByteArray((UInt16)input[i].Address.blocknum)); // Block number for address
                rval.Add((byte)input[i].Address.area); // Memory Area
                // Of the four bytes produced for the index only the last three are kept, matching
                // the 24-bit limit IndexFromAddress applies.
                rval.AddRange(Interop.ToByteArray(input[i].Address.index).Skip(1).Take(3).ToArray()); // Address index/start in block
            }

            return rval.ToArray();
        }

        /// <summary>
        /// Emits each value as a return code of 0, a transport size, a 16-bit length in bits and
        /// the value bytes. For example, a short whose y1 is 0x12 and y0 is 0x34 becomes 00 04 00
        /// 10 12 34.
        /// </summary>
        private byte[] BuildDataList(List<S7Var> input)
        {
            List<byte> rval = new List<byte>();
            for (int i = 0; i < input.Count; i++)
            {
                rval.Add(0x00);
                if (input[i].VarType == typeof(bool))
                    rval.Add(0x03);
                else
                    rval.Add(0x04);

                rval.Add(0x00);
                // The length after the transport byte is in bits, and the value is sent
                // big-endian. A sbyte is padded to an even byte count, a bool unless it is last.
                if (input[i].VarType == typeof(bool))
                {
                    rval.Add(0x1);
                    rval.Add(input[i].Buffer.y0);
                    if (i < input.Count - 1)
                        rval.Add(0x00); // Fill byte before the next item.
                }
                else if (input[i].VarType == typeof(sbyte))
                {
                    rval.Add(0x8);
                    rval.Add(input[i].Buffer.y0);
                    rval.Add(0x00);
                }
                else if (input[i].VarType == typeof(short))
                {
                    rval.Add(0x10);
                    rval.Add(input[i].Buffer.y1);
                    rval.Add(input[i].Buffer.y0);
                }
                else if (input[i].VarType == typeof(Int64) || input[i].VarType == typeof(double))
                {
                    // Eight-byte values are sent with length 0x40, 64 bits.
                    rval.Add(0x40);
                    rval.Add(input[i].Buffer.y7);
                    rval.Add(input[i].Buffer.y6);
                    rval.Add(input[i].Buffer.y5);
                    rval.Add(input[i].Buffer.y4);
                    rval.Add(input[i].Buffer.y3);
                    rval.Add(input[i].Buffer.y2);
                    rval.Add(input[i].Buffer.y1);
                    rval.Add(input[i].Buffer.y0);
                }
                else
                {
                    // int, float and any other type fall to four bytes and a 32-bit length, most
                    // significant byte first.
                    rval.Add(0x20);
                    rval.Add(input[i].Buffer.y3);
                    rval.Add(input[i].Buffer.y2);
                    rval.Add(input[i].Buffer.y1);
                    rval.Add(input[i].Buffer.y0);
                }
            }
            return rval.ToArray();
        }

        /// <summary>
        /// Size in bytes of each supported type; DriveVar2S7Var and ParseAddress use it to turn
        /// element positions into bit offsets. Other types throw NotImplementedException, which
        /// DriveVar2S7Var turns into a null result.
        /// </summary>
        protected int VarSize(Type type)
        {
            if (type == typeof(void))
                return 0;
            else if (type == typeof(sbyte) || type == typeof(bool))
                return 1;
            else if (type == typeof(short))
                return 2;
            else if (type == typeof(int) || type == typeof(float))
                return 4;
            else if (type == typeof(long) || type == typeof(double))
                return 8;
            else
                throw new NotImplementedException("Selected value type is not implemented.");
        }
    }
}
