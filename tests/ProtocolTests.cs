using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BelneNo;
using cip_rw;
using ModbusComms;
using S7Comms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The drive protocols (018 Modbus, 025 S7 and SINAMICS, 004 EtherNet/IP) against the stand-in
    /// drive on 127.0.0.1, over Knight.Win32's sockets.
    /// </summary>
    [Collection("drive")]
    public class ProtocolTests
    {
        public ProtocolTests(DriveFixture drive) { Knight.Win32.PlatformSupportFunctions.Initialize(); }

        internal static DriveVar Var(string address, Type type, params double[] values)
        {
            var v = new DriveVar { StartAddress = address, VarType = type };
            foreach (var x in values)
            {
                var u = new Union_Generic();
                if (type == typeof(float)) u.f = (float)x;
                else if (type == typeof(double)) u.d = x;
                else u.i64 = (long)x;
                v.Buffer.Add(u);
            }
            return v;
        }

        /// <summary>Sets the values, reads them back into fresh buffers, and returns them as text.</summary>
        static string[] SetThenGet(Protocol p, List<DriveVar> vars)
        {
            p.Set(vars);
            Assert.Equal(Protocol.ErrorCode.SUCCESS, p.LastError);
            var fresh = vars.Select(v => Var(v.StartAddress, v.VarType, new double[v.Buffer.Count])).ToList();
            p.Get(fresh);
            Assert.Equal(Protocol.ErrorCode.SUCCESS, p.LastError);
            return fresh.SelectMany(v => v.ToStringArray()).ToArray();
        }

        static List<DriveVar> FourTypes(string s, string i, string f, string d) => new List<DriveVar>
        {
            Var(s, typeof(short), -1234),
            Var(i, typeof(int), 123456, -7),
            Var(f, typeof(float), 1.5),
            Var(d, typeof(double), -2.25, 1e10),
        };

        static readonly string[] FourValues = { "-1234", "123456", "-7", "1.5", "-2.25", "10000000000" };

        [Fact]
        public void ModbusSetsAndGetsEachType()
        {
            var m = new ModbusProtocol();
            m.Get(new List<DriveVar> { Var("100", typeof(short), 0) });
            Assert.Equal(Protocol.ErrorCode.BADSOCK, m.LastError);

            m.Connect("127.0.0.1", "502,1");
            Assert.Equal(Protocol.ErrorCode.NONE, m.LastError);
            Assert.Equal(FourValues, SetThenGet(m, FourTypes("100", "200", "300", "400")));
            // Two values on one register with a gap between their indexes each go where they belong
            m.Set(new List<DriveVar> { Var("500[0]", typeof(short), 11), Var("500[3]", typeof(short), 44) });
            var fourth = Var("500[3]", typeof(short), 0);
            m.Get(new List<DriveVar> { fourth });
            Assert.Equal(new[] { "44" }, fourth.ToStringArray());
            m.Disconnect();
        }

        [Fact]
        public void S7AndSinamicsSetAndGetThroughDataBlocks()
        {
            var s7 = new S7Protocol();
            s7.Connect("127.0.0.1", "102,258,256");
            Assert.Equal(Protocol.ErrorCode.NoError, s7.LastError);
            Assert.Equal(FourValues, SetThenGet(s7, FourTypes("DB5[10]", "DB5[20]", "DB5[40]", "DB5[60]")));

            // DO3.10[0].2 is DB10 at byte 3 * 1024 + 2; each further element goes to the next block.
            var sinamics = new SINAMICSProtocol();
            sinamics.Connect("127.0.0.1", "102");
            Assert.Equal(Protocol.ErrorCode.NoError, sinamics.LastError);
            Assert.Equal(new[] { "0.25", "-8" }, SetThenGet(sinamics, new List<DriveVar> { Var("DO3.10[0].2", typeof(float), 0.25, -8) }));
            var direct = new List<DriveVar> { Var("DB10[3074]", typeof(float), 0), Var("DB11[3074]", typeof(float), 0) };
            s7.Get(direct);
            Assert.Equal(new[] { "0.25", "-8" }, direct.SelectMany(v => v.ToStringArray()));
            sinamics.Disconnect();
            s7.Disconnect();
        }

        [Fact]
        public void S7BoolBetweenOtherItemsIsSetAndReadBack()
        {
            foreach (var p in new Protocol[] { new S7Protocol(), new SINAMICSProtocol() })
            {
                bool sinamics = p is SINAMICSProtocol;
                p.Connect("127.0.0.1", sinamics ? "102" : "102,258,256");
                string[] at = sinamics ? new[] { "DO1.20[0].4", "DO1.21[0].5", "DO1.22[0].8" } : new[] { "DB1[4]", "DB2[5]", "DB1[8]" };
                foreach (int bit in new[] { 1, 0 })
                {
                    var vars = new List<DriveVar> { Var(at[0], typeof(int), -99), Var(at[1], typeof(bool), bit), Var(at[2], typeof(short), 77) };
                    Assert.Equal(new[] { "-99", bit.ToString(), "77" }, SetThenGet(p, vars));
                }
                p.Disconnect();
            }
        }

        /// <summary>A peer on a free port: confirms the transport, answers the setup with the error class, then closes.</summary>
        static int S7Peer(byte errorClass)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var s = client.GetStream();
                    Action read = () => { var h = new byte[4]; s.Read(h, 0, 4); s.Read(new byte[(h[2] << 8 | h[3]) - 4], 0, (h[2] << 8 | h[3]) - 4); };
                    read();
                    s.Write(new byte[] { 3, 0, 0, 11, 6, 0xD0, 0, 1, 0, 1, 0 }, 0, 11);
                    read();
                    s.Write(new byte[] { 3, 0, 0, 27, 2, 0xF0, 0x80, 0x32, 3, 0, 0, 0, 0, 0, 8, 0, 0, errorClass, 0, 0xF0, 0, 0, 1, 0, 1, 1, 0xE0 }, 0, 27);
                }
                listener.Stop();
            });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void S7RejectedSetupAndAClosedConnectionAreErrors()
        {
            var s7 = new S7Protocol();
            s7.Connect("127.0.0.1", S7Peer(0x81) + ",258,256");
            Assert.Equal(Protocol.ErrorCode.ConnectionFailure, s7.LastError);

            // The peer closes after the setup: a read ends with an error instead of waiting for ever
            s7.Connect("127.0.0.1", S7Peer(0) + ",258,256");
            Assert.Equal(Protocol.ErrorCode.NoError, s7.LastError);
            Assert.True(Task.Run(() => s7.Get(new List<DriveVar> { Var("DB1[0]", typeof(short), 0) })).Wait(10000));
            Assert.Equal(Protocol.ErrorCode.ReceiveError, s7.LastError);
        }

        [Fact]
        public void CipRegistersListsIdentityAndReadsAndWritesTags()
        {
            var c = new cip();
            c.connect("127.0.0.1", "");
            Assert.Null(c.ex);
            Assert.Equal(cip.cip_class_no_errors, c.TxRegisterSession());
            Assert.Equal(cip.cip_class_no_errors, c.ReceivePacket());
            Assert.NotEqual(0u, c.session_handle);

            Assert.Equal(cip.cip_class_no_errors, c.TxListIdentity());
            Assert.Equal(cip.cip_class_no_errors, c.UReceivePacket());
            Assert.Equal("Knight drive stand-in", c.id_list.items[0].name);
            Assert.Equal(3, c.id_list.items[0].state);
            Assert.Equal("Knight drive stand-in", c.ReadName());

            var path = c.pathbuilder("Axis.Speed[2]");
            c.WriteTag(path, cip.CipElementaryDataType.DInt, new Union_Generic { i32 = -5000 });
            Assert.Equal(-5000, (int)(uint)c.ReadTag(path));
            c.WriteTag(path, cip.CipElementaryDataType.LReal, new Union_Generic { d = 0.125 });
            Assert.Equal(0.125, BitConverter.Int64BitsToDouble((long)c.ReadTag(path)));
            Assert.Equal(0ul, c.ReadTag(c.pathbuilder("Unknown")));
            c.disconnect();
        }
    }
}
