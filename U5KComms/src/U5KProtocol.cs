using System;
using System.Collections.Generic;
using System.Linq;
using BelneNo;

// The U5K drive link. Built from what the code shows: its command set is BelneNo.MpxCommand (009),
// a serial drive is a COM port plus a node number (017 discovery: Address and Port), and the port is
// opened by Knight.Win32 at 38400 8N1 with byte-at-a-time reads that time out after 100 ms. The code
// holds no frame, so this one is kept small:
//   frame (request and reply): node, command, data length, data..., check
//   check: the byte that makes all the bytes of the frame sum to 0 (mod 256)
// A reply carries the request's node and command; a refused request comes back with bit 7 of the
// command set and one data byte, the reason.
//   NoOp                 data none                                  reply none (Connect's probe)
//   GetSingleParameter   parameter (2 bytes, high first), size (1)  reply parameter, value (high first)
//   SetSingleParameter   parameter, value                           reply parameter
//   CommitChanges        none                                       reply none
// A set value goes to the drive's edit copy; CommitChanges makes the edits active.
namespace U5KComms
{
    /// <summary>
    /// Reads and writes U5K drive parameters. Address is the COM port and Port the node number; an
    /// Address that is an IP address reaches the link through a serial device server's TCP port,
    /// given as "tcpPort,node". A DriveVar's StartAddress is its first parameter number; element i
    /// is parameter StartAddress + i.
    /// </summary>
    public class U5KProtocol : Protocol
    {
        private const byte Refused = 0x80;

        private Interop.ComPort port;
        private Interop.PCLSocket sock;
        private byte Node;

        #region Init
        public override void Connect(string Address, string Port)
        {
            LastError = ErrorCode.BUSY;

            string[] options = Port.Split(',');
            ushort tcpPort = 0;
            Interop.IPAddress ip;
            bool network = Interop.IPAddress.TryParse(Address, out ip);
            if (!byte.TryParse(options[options.Length - 1], out Node) || (network && (options.Length < 2 || !ushort.TryParse(options[0], out tcpPort))))
            {
                LastError = ErrorCode.BADARG;
                return;
            }

            try
            {
                if (network)
                {
                    sock = new Interop.PCLSocket();
                    sock.Open(Address, tcpPort);
                }
                else
                {
                    port = new Interop.ComPort(Address);
                    port.Open();
                }

                Transact(MpxCommand.NoOp, new byte[0]);
                LastError = ErrorCode.NO_ERROR;
            }
            catch (Exception ex)
            {
                LastError = ErrorCode.CONNECT_ERROR;
                Close();
            }
        }

        public override void Disconnect()
        {
            LastError = ErrorCode.BUSY;
            Close();
            LastError = ErrorCode.NO_ERROR;
        }

        private void Close()
        {
            try
            {
                port?.Close();
                sock?.Close();
            }
            catch (Exception ex)
            {
            }
            port = null;
            sock = null;
        }
        #endregion

        #region Parameters
        public override void Get(List<DriveVar> Variables)
        {
            lock (LockObject)
            {
                LastError = ErrorCode.BUSY;
                try
                {
                    foreach (DriveVar var in Variables)
                    {
                        int size = VarSize(var.VarType);
                        ushort parameter = ushort.Parse(var.StartAddress);
                        for (int i = 0; i < var.Buffer.Count; i++, parameter++)
                        {
                            var request = Interop.ToByteArray(parameter).Concat(new byte[] { (byte)size }).ToArray();
                            var reply = Transact(MpxCommand.GetSingleParameter, request);
                            if (reply.Length != 2 + size || Interop.U16FromByteArray(reply) != parameter)
                                throw new Exception("Parameter " + parameter + " reply does not match");
                            ulong value = 0;
                            for (int b = 0; b < size; b++)
                                value = (value << 8) | reply[2 + b];
                            var.Buffer[i].u64 = value;
                        }
                    }
                    LastError = ErrorCode.NO_ERROR;
                }
                catch (Exception ex)
                {
                    LastError = ErrorCode.READ_ERROR;
                }
            }
        }

        public override void Set(List<DriveVar> Variables)
        {
            lock (LockObject)
            {
                LastError = ErrorCode.BUSY;
                try
                {
                    foreach (DriveVar var in Variables)
                    {
                        int size = VarSize(var.VarType);
                        ushort parameter = ushort.Parse(var.StartAddress);
                        for (int i = 0; i < var.Buffer.Count; i++, parameter++)
                        {
                            var request = new List<byte>(Interop.ToByteArray(parameter));
                            for (int b = size - 1; b >= 0; b--)
                                request.Add((byte)(var.Buffer[i].u64 >> (8 * b)));
                            var reply = Transact(MpxCommand.SetSingleParameter, request.ToArray());
                            if (reply.Length != 2 || Interop.U16FromByteArray(reply) != parameter)
                                throw new Exception("Parameter " + parameter + " reply does not match");
                        }
                    }
                    Transact(MpxCommand.CommitChanges, new byte[0]);
                    LastError = ErrorCode.NO_ERROR;
                }
                catch (Exception ex)
                {
                    LastError = ErrorCode.WRITE_ERROR;
                }
            }
        }

        private static int VarSize(Type type)
        {
            if (type == typeof(bool) || type == typeof(sbyte) || type == typeof(byte)) return 1;
            if (type == typeof(short) || type == typeof(ushort)) return 2;
            if (type == typeof(int) || type == typeof(uint) || type == typeof(float)) return 4;
            if (type == typeof(long) || type == typeof(ulong) || type == typeof(double)) return 8;
            throw new ArgumentException("Unsupported type " + type);
        }
        #endregion

        #region Frames
        /// <summary>
        /// Sends one request frame to the node and returns the data of its reply.
        /// </summary>
        private byte[] Transact(MpxCommand command, byte[] data)
        {
            var frame = new List<byte> { Node, (byte)command, (byte)data.Length };
            frame.AddRange(data);
            frame.Add((byte)-frame.Sum(b => b));
            if (port != null)
                foreach (byte b in frame)
                    port.WriteByte(b);
            else
                sock.Write(frame.ToArray(), 0, frame.Count);

            var reply = new List<byte> { ReadByte(), ReadByte(), ReadByte() };
            for (int i = reply[2]; i >= 0; i--)
                reply.Add(ReadByte());

            if ((byte)reply.Sum(b => b) != 0)
                throw new Exception("Bad check on the reply");
            if (reply[0] != Node || (reply[1] & ~Refused) != (byte)command)
                throw new Exception("Reply for another node or command");
            if ((reply[1] & Refused) != 0)
                throw new Exception("Node " + Node + " refused " + command + ", reason " + reply[3]);
            return reply.Skip(3).Take(reply[2]).ToArray();
        }

        private byte ReadByte()
        {
            if (port != null)
                return port.ReadByte();
            var buf = new byte[1];
            if (sock.Read(buf, 0, 1) != 1)
                throw new Exception("Link closed");
            return buf[0];
        }
        #endregion
    }
}
