using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BelneNo;
using DceRpc;
using KnightProto;
using ProfinetComms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// KnightProto's protocols Profinet (023), U5K and EtherNet/IP AB (001 over the libplctag
    /// stand-in and 004) against the stand-in drive on 127.0.0.1, over Knight.Win32's sockets.
    /// </summary>
    [Collection("drive")]
    public class KnightProtoTests
    {
        public KnightProtoTests(DriveFixture drive) { Knight.Win32.PlatformSupportFunctions.Initialize(); }

        /// <summary>
        /// Gets the protocol from the selector, connects, sets the values, reads them back into
        /// fresh buffers, disconnects; returns what was read as text.
        /// </summary>
        static string[] ConnectSetGet(Protocols which, string address, string port, params DriveVar[] vars)
        {
            Protocol p = ProtocolSelector.GetNewProtocolInstance(which);
            p.Connect(address, port);
            Assert.Equal(Protocol.ErrorCode.SUCCESS, p.LastError);
            p.Set(vars.ToList());
            Assert.Equal(Protocol.ErrorCode.SUCCESS, p.LastError);
            var fresh = vars.Select(v => ProtocolTests.Var(v.StartAddress, v.VarType, new double[v.Buffer.Count])).ToList();
            p.Get(fresh);
            Assert.Equal(Protocol.ErrorCode.SUCCESS, p.LastError);
            p.Disconnect();
            Assert.Equal(Protocol.ErrorCode.SUCCESS, p.LastError);
            return fresh.SelectMany(v => v.ToStringArray()).ToArray();
        }

        [Fact]
        public void ProfinetSetsAndGetsRecords()
        {
            Assert.Equal(new[] { "-123456", "1.5", "-0.25" },
                ConnectSetGet(Protocols.Profinet, "127.0.0.1", "34964", ProtocolTests.Var("100", typeof(int), -123456), ProtocolTests.Var("1,2,0x2F", typeof(float), 1.5, -0.25)));
        }

        [Fact]
        public void U5KSetsAndGetsParameters()
        {
            Assert.Equal(new[] { "-1234", "2.75", "1E+20" },
                ConnectSetGet(Protocols.U5K, "127.0.0.1", "4001,1", ProtocolTests.Var("200", typeof(short), -1234), ProtocolTests.Var("210", typeof(double), 2.75, 1e20)));
        }

        [Fact]
        public void EtherNetIPSetsAndGetsTags()
        {
            Assert.Equal(new[] { "-7", "0.5", "-3", "1024" },
                ConnectSetGet(Protocols.EtherNetIP_AB, "127.0.0.1", "1,0", ProtocolTests.Var("Speed", typeof(sbyte), -7), ProtocolTests.Var("Gains", typeof(float), 0.5, -3, 1024)));
        }

        [Theory]
        [InlineData(Protocols.Profinet, "127.0.0.1", "34965")]   // no PROFINET device on that port
        [InlineData(Protocols.U5K, "127.0.0.1", "4001,7")]      // no node 7 on the line
        [InlineData(Protocols.EtherNetIP_AB, "127.0.0.2", "1,0")] // nothing listens there
        public void FailedConnectReportsItsErrorCode(Protocols which, string address, string port)
        {
            Protocol p = ProtocolSelector.GetNewProtocolInstance(which);
            try { p.Connect(address, port); } catch (Exception) { }
            Assert.Equal(Protocol.ErrorCode.CONNECT_ERROR, p.LastError);
        }

        [Fact]
        public void ProtocolNamesRoundTrip()
        {
            foreach (Protocols p in Enum.GetValues(typeof(Protocols)))
            {
                var expected = (p == Protocols.Unknown) ? Protocols.None : p;
                Assert.Equal(expected, ProtocolSelector.GetProtocolByName(ProtocolSelector.GetProtocolName(p)));
                Assert.Equal(expected == Protocols.None, ProtocolSelector.GetNewProtocolInstance(p) == null);
            }
            Assert.Equal(Protocols.ModbusTCP, ProtocolSelector.GetProtocolByName("Modbus"));
        }

        [Fact]
        public void DceRpcHeaderIsLittleEndianAsItsDataRepresentationSays()
        {
            var packet = new DceRpcPacket(new StatusResponse { ErrorCode = 0xDE, ErrorCode2 = 7 })
            {
                SequenceNum = 0x01020304, OperationNum = 0x0506, InterfaceVersion = 1,
                ActivityUUID = new Guid("00112233-4455-6677-8899-aabbccddeeff"),
            };
            var bytes = packet.ToByteArray();

            Assert.Equal(84, bytes.Length);
            Assert.Equal(new byte[] { 4, 0, 0, 0, 0x10, 0, 0 }, bytes.Take(7));
            Assert.Equal(new byte[] { 0x33, 0x22, 0x11, 0x00, 0x55, 0x44 }, bytes.Skip(40).Take(6));
            Assert.Equal(new byte[] { 1, 0, 0, 0, 4, 3, 2, 1, 6, 5 }, bytes.Skip(60).Take(10));
            Assert.Equal(new byte[] { 4, 0 }, bytes.Skip(74).Take(2));
            Assert.Equal(new byte[] { 0xDE, 0, 0, 7 }, bytes.Skip(80));

            var back = new DceRpcPacket(new StatusResponse());
            Assert.Equal(84, back.FromByteArray(bytes, 0, bytes.Length));
            Assert.Equal(0x01020304u, back.SequenceNum);
            Assert.Equal(packet.ActivityUUID, back.ActivityUUID);
            Assert.Equal(7, ((StatusResponse)back.Payload).ErrorCode2);
        }

        [Fact]
        public void BlocksAreBigEndianBehindTheirHeaderAndReadBackAsWritten()
        {
            var alarm = new AlarmCRBlockRequest { LT = 0x8892, AlarmCRProperties = AlarmCRPropertyFlags.TransportUDP, LocalAlarmReference = 0x1234, AlarmCRTagHeaderLow = 0xA000 };
            var bytes = alarm.ToByteArray();
            // Type 0x0103, length = the body plus the two version bytes, version 1.0, then the body.
            Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 22, 1, 0, 0x00, 0x01, 0x88, 0x92, 0, 0, 0, 2 }, bytes.Take(14));
            Assert.Equal(new byte[] { 0x12, 0x34 }, bytes.Skip(18).Take(2));
            Assert.Equal(new byte[] { 0xA0, 0x00 }, bytes.Skip(24));

            var written = new IODWriteResponse { SequenceNumber = 9, Slot = 1, Subslot = 2, Index = 0x2F, AdditionalValue2 = 5, Status = new StatusResponse { ErrorCode = 0xDF, ErrorDecode = 0x80, ErrorCode1 = 0xB0 } };
            bytes = written.ToByteArray();
            Assert.Equal(64, bytes.Length);
            var back = new IODWriteResponse();
            Assert.Equal(64, back.FromByteArray(bytes, 0));
            Assert.Equal(new object[] { (ushort)9, (ushort)1, (ushort)2, (ushort)0x2F, (ushort)5, "DF80B000" },
                new object[] { back.SequenceNumber, back.Slot, back.Subslot, back.Index, back.AdditionalValue2, BitConverter.ToString(back.Status.ToByteArray()).Replace("-", "") });
        }

        [Fact]
        public void U5KFramesCarryNodeCommandLengthAndACheckThatSumsToZero()
        {
            var link = new TcpListener(IPAddress.Loopback, 0);
            link.Start();
            var port = ((IPEndPoint)link.LocalEndpoint).Port + ",3";
            try
            {
                foreach (bool goodCheck in new[] { false, true })
                {
                    var drive = Task.Run(() =>
                    {
                        using (var c = link.AcceptTcpClient())
                        {
                            var s = c.GetStream();
                            var frame = new byte[4];
                            for (int n = 0; n < 4; n += s.Read(frame, n, 4 - n)) { }
                            s.Write(new byte[] { 3, 0, 0, (byte)(goodCheck ? 0xFD : 0xFC) }, 0, 4);
                            return frame;
                        }
                    });
                    Protocol p = ProtocolSelector.GetNewProtocolInstance(Protocols.U5K);
                    p.Connect("127.0.0.1", port);
                    Assert.Equal(new byte[] { 3, (byte)MpxCommand.NoOp, 0, 0xFD }, drive.Result);
                    Assert.Equal(goodCheck ? Protocol.ErrorCode.SUCCESS : Protocol.ErrorCode.CONNECT_ERROR, p.LastError);
                    p.Disconnect();
                }
            }
            finally { link.Stop(); }
        }
    }
}
