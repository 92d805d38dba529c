using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BelneNo;
using KnightProto;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The serial layer (BelneNo ComPort through Knight.Win32's SerialPortSupport) on pseudo-terminals
    /// made by socat; tests/run preloads stubs/ptymodem for their modem lines.
    /// </summary>
    [Collection("drive")]
    public class SerialTests
    {
        public SerialTests(DriveFixture drive) { Knight.Win32.PlatformSupportFunctions.Initialize(); }

        /// <summary>socat joining a new pseudo-terminal (its path returned) to the other end given.</summary>
        static Process Socat(string otherEnd, out string link)
        {
            link = Path.Combine(Repo.NewFolder(), "tty");
            var p = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + link + " " + otherEnd) { UseShellExecute = false });
            for (int i = 0; i < 50 && !File.Exists(link); i++) Thread.Sleep(100);
            return p;
        }

        [Fact]
        public void ComPortWritesAndReadsBytes()
        {
            var dir = Repo.NewFolder();
            using (var socat = Socat("pty,raw,echo=0,link=" + dir + "/b", out var a))
            {
                try
                {
                    var one = new Interop.ComPort(a);
                    var two = new Interop.ComPort(dir + "/b");
                    one.Open();
                    two.Open();
                    one.WriteByte(0x5A);
                    Assert.Equal(0x5A, two.ReadByte());
                    two.WriteByte(0xA5);
                    Assert.Equal(0xA5, one.ReadByte());
                    one.Close();
                    two.Close();
                }
                finally { socat.Kill(); }
            }
        }

        [Fact]
        public void U5KSetsAndGetsParametersOverTheSerialLine()
        {
            using (var socat = Socat("tcp:127.0.0.1:4001", out var port))
            {
                try
                {
                    Protocol p = ProtocolSelector.GetNewProtocolInstance(Protocols.U5K);
                    p.Connect(port, "1");
                    Assert.Equal(Protocol.ErrorCode.SUCCESS, p.LastError);
                    p.Set(new[] { ProtocolTests.Var("300", typeof(int), -99), ProtocolTests.Var("310", typeof(float), 0.5) }.ToList());
                    var back = new[] { ProtocolTests.Var("300", typeof(int), 0), ProtocolTests.Var("310", typeof(float), 0) }.ToList();
                    p.Get(back);
                    Assert.Equal(Protocol.ErrorCode.SUCCESS, p.LastError);
                    p.Disconnect();
                    Assert.Equal(new[] { "-99", "0.5" }, back.SelectMany(v => v.ToStringArray()));
                }
                finally { socat.Kill(); }
            }
        }
    }
}
