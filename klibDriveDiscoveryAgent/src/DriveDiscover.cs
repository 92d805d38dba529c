using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Diagnostics;
using BelneNo;
using cip_rw;
using U5KComms;

namespace klibDriveDiscoveryAgent
{
    /// <summary>
    /// One drive found by a scan. Address and Port are the COM port and node number when
    /// IsSerial is set.
    /// </summary>
    public class Drive
    {
        public string Name = "";
        public string Type = "";
        public string Desc = "";
        public string Address = "";
        public string Port = "";
        public string Interface = "";
        public bool IsSerial = false;
    }

    /// <summary>
    /// The drive scans of BelteRel's device discovery, one per protocol family. Each asks with its
    /// own protocol: Modbus TCP Read Device Identification, S7 read of the component
    /// identification list (SZL 0x001C), EtherNet/IP ListIdentity (004 cip_rw), U5K NoOp to each
    /// node of a serial line (a COM port, or a serial device server's TCP port 4001).
    /// Where they look comes from the DRIVE_DISCOVERY setting (environment): a comma-separated list
    /// of IP addresses and COM ports, e.g. "127.0.0.1" or "192.168.1.20,COM3". Unset, the scans
    /// probe every host of the subnets of this machine's IPv4 interfaces (EtherNet/IP broadcasts
    /// there) and every serial port. COM ports (U5KProtocol) and the EtherNet/IP socket (cip_rw) go
    /// through BelneNo's Interop, so Knight.Win32 must be initialized; the TCP probes, with short
    /// timeouts, use sockets of their own.
    /// </summary>
    public static class DriveDiscover
    {
        public const string Setting = "DRIVE_DISCOVERY";
        const int Timeout = 500;
        const int U5KNodes = 8;
        const int U5KServerPort = 4001;
        const int U5KTimeout = 200;

        public static List<Drive> GetModbusDevices()
        {
            return Probe(502, (Client, Address) =>
            {
                // Read Device Identification (43 / MEI 14), regular objects from 0
                Dictionary<int, string> Objects = new Dictionary<int, string>();
                byte Next = 0;
                do
                {
                    byte[] Reply = Exchange(Client, new byte[] { 0, 1, 0, 0, 0, 5, 0xFF, 0x2B, 0x0E, 0x02, Next }, 6, R => (R[4] << 8) + R[5]);
                    if (Reply[7] != 0x2B || Reply[8] != 0x0E) return null;
                    int Pos = 14;
                    for (int i = 0; i < Reply[13]; i++, Pos += 2 + Reply[Pos + 1])
                        Objects[Reply[Pos]] = Encoding.ASCII.GetString(Reply, Pos + 2, Reply[Pos + 1]);
                    Next = Reply[11] == 0xFF ? Reply[12] : (byte)0;
                }
                while (Next != 0);
                return new Drive { Name = Get(Objects, 6), Type = Get(Objects, 4), Desc = Get(Objects, 5), Address = Address, Port = "502" };
            });
        }

        public static List<Drive> GetSiemensDevices()
        {
            return Probe(102, (Client, Address) =>
            {
                // ISO-on-TCP connection to rack 0 slot 2 (TSAPs 0x0100 -> 0x0102), S7 setup, then
                // the userdata request Read SZL 0x001C (component identification), all indices
                Exchange(Client, Tpkt(new byte[] { 0x11, 0xE0, 0, 0, 0, 1, 0, 0xC1, 2, 1, 0, 0xC2, 2, 1, 2, 0xC0, 1, 0x0A }), 4, TpktLength);
                Exchange(Client, Tpkt(new byte[] { 2, 0xF0, 0x80, 0x32, 1, 0, 0, 0, 1, 0, 8, 0, 0, 0xF0, 0, 0, 1, 0, 1, 1, 0xE0 }), 4, TpktLength);
                byte[] Reply = Exchange(Client, Tpkt(new byte[] { 2, 0xF0, 0x80, 0x32, 7, 0, 0, 0, 2, 0, 8, 0, 8,
                    0, 1, 0x12, 4, 0x11, 0x44, 1, 0, 0xFF, 9, 0, 4, 0, 0x1C, 0, 0 }), 4, TpktLength);
                // TPKT 4, COTP 3, S7 header 10, parameters, then data: return code, size, SZL id,
                // index, record length, record count, records (index + 32 characters)
                int Data = 17 + (Reply[13] << 8) + Reply[14];
                if (Reply[8] != 7 || Reply[Data] != 0xFF) return null;
                Dictionary<int, string> Records = new Dictionary<int, string>();
                int Length = (Reply[Data + 8] << 8) + Reply[Data + 9];
                for (int i = 0, Pos = Data + 12; i < (Reply[Data + 10] << 8) + Reply[Data + 11]; i++, Pos += Length)
                    Records[(Reply[Pos] << 8) + Reply[Pos + 1]] = Encoding.ASCII.GetString(Reply, Pos + 2, Length - 2).TrimEnd('\0', ' ');
                return new Drive { Name = Get(Records, 2), Type = Get(Records, 7), Desc = Get(Records, 3), Address = Address, Port = "102,258,256" };
            });
        }

        public static List<Drive> GetEthIPDevices()
        {
            List<Drive> Result = new List<Drive>();
            List<string> Targets = Addresses();
            cip Client = new cip();
            try
            {
                Client.uclient = new Interop.PCLSocket { Options = Interop.PCLSocket.SocketOptions.Broadcast };
                Client.uclient.Bind(new Interop.IPEndPoint("0.0.0.0", 0));
                // Without the setting: one broadcast per interface subnet, answers until the timeout
                foreach (string Target in Targets.Count > 0 ? Targets : Subnets().Select(S => Broadcast(S.Item1, S.Item2).ToString()))
                {
                    Client.ep = new Interop.IPEndPoint(Target, 44818);
                    Client.TxListIdentity();
                }
                while (Targets.Count == 0 || Result.Count < Targets.Count)
                {
                    Client.ep = new Interop.IPEndPoint("0.0.0.0", 0);
                    if (Client.UReceivePacket() != cip.cip_class_no_errors || Client.id_list == null) break;
                    foreach (CipIdentityItem Item in Client.id_list.items)
                    {
                        if (Result.Exists(D => D.Address == Client.ep.address)) continue;
                        Result.Add(new Drive
                        {
                            Name = Item.name, Type = DeviceProfile(Item.device_type),
                            Desc = String.Format("Vendor {0}, product {1}, revision {2}.{3}", Item.vendor_id, Item.product_code, Item.revision & 0xFF, Item.revision >> 8),
                            Address = Client.ep.address, Port = "1,0", Interface = InterfaceOf(IPAddress.Parse(Client.ep.address)),
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
            Client.uclient?.Close();
            return Result;
        }

        public static List<Drive> GetU5KDevices()
        {
            List<Drive> Result = new List<Drive>();
            // Serial lines: the COM ports of the setting, or all of them
            List<string> Ports = Targets().Count > 0 ? Targets().FindAll(T => !IPAddress.TryParse(T, out IPAddress Unused)) : Interop.ComPort.GetPortNames();
            foreach (string Port in Ports)
            {
                for (int Node = 1; Node <= U5KNodes; Node++)
                {
                    if (Answers(Port, Node.ToString()))
                        Result.Add(new Drive { Name = "U5K node " + Node, Type = "U5K", Desc = "U5K drive on " + Port, Address = Port, Port = Node.ToString(), Interface = Port, IsSerial = true });
                }
            }
            // Serial device servers: their nodes asked in turn on one connection
            foreach (KeyValuePair<string, Socket> Server in Connect(Hosts(), U5KServerPort))
            {
                using (Socket Client = Server.Value)
                {
                    Client.ReceiveTimeout = U5KTimeout;
                    for (byte Node = 1; Node <= U5KNodes; Node++)
                    {
                        if (Answers(Client, Node))
                            Result.Add(new Drive { Name = "U5K node " + Node, Type = "U5K", Desc = "U5K drive behind " + Server.Key + ":" + U5KServerPort, Address = Server.Key, Port = U5KServerPort + "," + Node, Interface = InterfaceOf(IPAddress.Parse(Server.Key)) });
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Whether the U5K node answers its NoOp (U5KProtocol's connect).
        /// </summary>
        static bool Answers(string Address, string Port)
        {
            U5KProtocol Link = new U5KProtocol();
            Link.Connect(Address, Port);
            bool Found = Link.LastError == Protocol.ErrorCode.NO_ERROR;
            Link.Disconnect();
            return Found;
        }

        /// <summary>
        /// Whether the U5K node answers its NoOp on the connection (the frame of U5KProtocol).
        /// </summary>
        static bool Answers(Socket Client, byte Node)
        {
            try
            {
                byte[] Reply = Exchange(Client, new byte[] { Node, (byte)MpxCommand.NoOp, 0, (byte)-Node }, 3, Head => Head[2] + 1);
                return Reply[0] == Node && Reply[1] == (byte)MpxCommand.NoOp && Reply.Sum(B => B) % 256 == 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static string DeviceProfile(ushort DeviceType)
        {
            switch (DeviceType)
            {
                case 0x02: return "AC Drive";
                case 0x13: return "DC Drive";
                case 0x25: return "CIP Motion Drive";
                default: return String.Format("Device type 0x{0:X2}", DeviceType);
            }
        }

        static string Get(Dictionary<int, string> Values, int Key)
        {
            return Values.ContainsKey(Key) ? Values[Key] : "";
        }

        /// <summary>
        /// The entries of the setting, or none when it is unset.
        /// </summary>
        static List<string> Targets()
        {
            string Value = Environment.GetEnvironmentVariable(Setting) ?? "";
            return Value.Split(',').Select(T => T.Trim()).Where(T => T != "").ToList();
        }

        /// <summary>
        /// The IP addresses of the setting; none when the setting is unset.
        /// </summary>
        static List<string> Addresses()
        {
            return Targets().FindAll(T => IPAddress.TryParse(T, out IPAddress Unused));
        }

        /// <summary>
        /// The addresses to probe: the setting's, or every host of the local subnets (at most the
        /// 254 of the address's /24).
        /// </summary>
        static List<string> Hosts()
        {
            if (Targets().Count > 0) return Addresses();
            List<string> Result = new List<string>();
            foreach (Tuple<IPAddress, IPAddress> Subnet in Subnets())
            {
                uint Address = ToUInt(Subnet.Item1), Mask = Math.Max(ToUInt(Subnet.Item2), 0xFFFFFF00);
                for (uint Host = (Address & Mask) + 1; Host < (Address | ~Mask); Host++)
                    Result.Add(new IPAddress(BitConverter.GetBytes(Host).Reverse().ToArray()).ToString());
            }
            return Result.Distinct().ToList();
        }

        /// <summary>
        /// Address and mask of each IPv4 address of the interfaces that are up, loopback left out.
        /// </summary>
        static List<Tuple<IPAddress, IPAddress>> Subnets()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(I => I.OperationalStatus == OperationalStatus.Up && I.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(I => I.GetIPProperties().UnicastAddresses)
                .Where(U => U.Address.AddressFamily == AddressFamily.InterNetwork && U.IPv4Mask != null)
                .Select(U => Tuple.Create(U.Address, U.IPv4Mask)).ToList();
        }

        static uint ToUInt(IPAddress Address)
        {
            return BitConverter.ToUInt32(Address.GetAddressBytes().Reverse().ToArray(), 0);
        }

        static IPAddress Broadcast(IPAddress Address, IPAddress Mask)
        {
            return new IPAddress(BitConverter.GetBytes(ToUInt(Address) | ~ToUInt(Mask)).Reverse().ToArray());
        }

        /// <summary>
        /// The name of the local interface whose subnet holds the address.
        /// </summary>
        static string InterfaceOf(IPAddress Address)
        {
            foreach (NetworkInterface Interface in NetworkInterface.GetAllNetworkInterfaces())
                foreach (UnicastIPAddressInformation Unicast in Interface.GetIPProperties().UnicastAddresses)
                    if (Unicast.Address.AddressFamily == AddressFamily.InterNetwork && Unicast.IPv4Mask != null
                        && (ToUInt(Unicast.Address) & ToUInt(Unicast.IPv4Mask)) == (ToUInt(Address) & ToUInt(Unicast.IPv4Mask)))
                        return Interface.Name;
            return "";
        }

        /// <summary>
        /// Connects to the port of every host and asks each that accepts; the drives that
        /// answered, in host order.
        /// </summary>
        static List<Drive> Probe(int Port, Func<Socket, string, Drive> Ask)
        {
            List<Drive> Result = new List<Drive>();
            foreach (KeyValuePair<string, Socket> Open in Connect(Hosts(), Port))
            {
                using (Socket Client = Open.Value)
                {
                    try
                    {
                        Drive Found = Ask(Client, Open.Key);
                        if (Found != null)
                        {
                            Found.Interface = InterfaceOf(IPAddress.Parse(Open.Key));
                            Result.Add(Found);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// The TCP connections made within the timeout, all started at once (non-blocking
        /// connects, so that probing a subnet takes one timeout and no threads).
        /// </summary>
        static List<KeyValuePair<string, Socket>> Connect(List<string> Hosts, int Port)
        {
            List<KeyValuePair<string, Socket>> Pending = new List<KeyValuePair<string, Socket>>();
            foreach (string Host in Hosts)
            {
                Socket Client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp) { Blocking = false };
                try
                {
                    Client.Connect(IPAddress.Parse(Host), Port);
                }
                catch (SocketException)
                {
                }
                Pending.Add(new KeyValuePair<string, Socket>(Host, Client));
            }
            Stopwatch Clock = Stopwatch.StartNew();
            List<KeyValuePair<string, Socket>> Result = new List<KeyValuePair<string, Socket>>();
            foreach (KeyValuePair<string, Socket> Connection in Pending)
            {
                Socket Client = Connection.Value;
                if (Client.Poll(Math.Max(0, Timeout - (int)Clock.ElapsedMilliseconds) * 1000, SelectMode.SelectWrite) && (int)Client.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Error) == 0)
                {
                    Client.Blocking = true;
                    Client.ReceiveTimeout = Client.SendTimeout = Timeout;
                    Result.Add(Connection);
                }
                else
                {
                    Client.Close();
                }
            }
            return Result;
        }

        static byte[] Tpkt(byte[] Payload)
        {
            return new byte[] { 3, 0, (byte)((Payload.Length + 4) >> 8), (byte)(Payload.Length + 4) }.Concat(Payload).ToArray();
        }

        static int TpktLength(byte[] Head)
        {
            return (Head[2] << 8) + Head[3] - 4;
        }

        /// <summary>
        /// Sends the request and reads the reply: a head of HeadLength bytes, then as many as
        /// RestLength says.
        /// </summary>
        static byte[] Exchange(Socket Client, byte[] Request, int HeadLength, Func<byte[], int> RestLength)
        {
            Client.Send(Request);
            byte[] Head = Read(Client, HeadLength);
            return Head.Concat(Read(Client, RestLength(Head))).ToArray();
        }

        static byte[] Read(Socket Client, int Count)
        {
            byte[] Buffer = new byte[Count];
            for (int Got = 0, n; Got < Count; Got += n)
            {
                // Polled first: under Mono a blocked read restarts its timeout whenever the runtime
                // signals the thread
                if (!Client.Poll(Client.ReceiveTimeout * 1000, SelectMode.SelectRead) || (n = Client.Receive(Buffer, Got, Count - Got, SocketFlags.None)) <= 0)
                    throw new Exception("No answer");
            }
            return Buffer;
        }
    }
}
