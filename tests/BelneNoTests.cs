using System;
using System.Collections.Generic;
using System.IO;
using BelneNo;
using Xunit;
using static BelneNo.Interop;
using File = System.IO.File;

namespace Tests
{
    /// <summary>
    /// The BelneNo core's rules, and the platform services that Knight.Win32 (006) gives it: files
    /// (inf, FileUpdater).
    /// </summary>
    public class BelneNoTests
    {
        public BelneNoTests() { Knight.Win32.PlatformSupportFunctions.Initialize(); }

        [Fact]
        public void ByteOrderIsNetworkOrderForEachWidth()
        {
            Assert.Equal(new byte[] { 0x12, 0x34 }, ToByteArray((ushort)0x1234));
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, ToByteArray(0x12345678u));
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }, ToByteArray(-2));
            Assert.Equal(new byte[] { 0x41, 0x42 }, ToByteArray("AB"));
            Assert.Equal(new byte[] { 0x12, 0x34 }, ((ushort)0x1234).ToByteArray());
            Assert.Equal(new byte[] { 0, 0, 0, 1 }, 1u.ToByteArray());
            Assert.Equal((ushort)0x3412, ReverseByteOrder((ushort)0x1234));
            Assert.Equal(0x78563412u, ReverseByteOrder(0x12345678u));
            Assert.Equal(0x01000000, ReverseByteOrder(1));
            Assert.Equal((ushort)0xABCD, U16FromByteArray(new byte[] { 0xAB, 0xCD }));
            Assert.Equal(0x01020304u, U32FromByteArray(new byte[] { 1, 2, 3, 4 }));
        }

        [Fact]
        public void UnionOverlaysOneValueLowestByteFirst()
        {
            var u = new Union_Generic { u32 = 0x11223344 };
            Assert.Equal(0x44, u.y0);
            Assert.Equal(0x11, u.y3);
            u.i16 = -2;
            Assert.Equal(0xFFFE, u.u16);
            u.u64 = 0;
            u.f = 1.0f;
            Assert.Equal(0x3F800000u, u.u32);
            u.d = 1.0;
            Assert.Equal(0x3FF0000000000000ul, u.u64);
            u.i64 = -1;
            Assert.Equal(0xFF, u.y7);
        }

        [Fact]
        public void SuccessNamesAreOneCode()
        {
            Assert.Equal(Protocol.ErrorCode.SUCCESS, Protocol.ErrorCode.NO_ERROR);
            Assert.Equal(Protocol.ErrorCode.SUCCESS, Protocol.ErrorCode.NONE);
            Assert.Equal(Protocol.ErrorCode.SUCCESS, Protocol.ErrorCode.NoError);
            Assert.NotEqual(Protocol.ErrorCode.SUCCESS, Protocol.ErrorCode.BUSY);
        }

        [Fact]
        public void ValuesParseCompareAndGoIntoTheUnion()
        {
            object v, low, high;
            Assert.False(TryParseValue(typeof(short), "40000", out v));
            Assert.False(TryParseValue(typeof(int), "1.5", out v));
            Assert.True(TryParseValue(typeof(short), "-300", out v));
            Assert.True(TryParseValue(typeof(short), "-400", out low));
            Assert.True(TryParseValue(typeof(short), "100", out high));
            // Limit first; true means the value is past it.
            Assert.True(ValueIsLess(high, v));
            Assert.False(ValueIsLess(low, v));
            Assert.True(ValueIsGreater(low, v));
            Assert.False(ValueIsGreater(high, v));
            Assert.True(TryParseValue(typeof(short), "-300", out low));
            Assert.True(ValuesAreEqual(v, low));

            var var = new DriveVar { VarType = typeof(short) };
            var u = new Union_Generic();
            var.Buffer.Add(u);
            InsertIntoUnion(v, ref u);
            Assert.Equal("-300", var.ToStringArray()[0]);
            var.VarType = typeof(float);
            Assert.True(TryParseValue(typeof(float), "2.5", out v));
            InsertIntoUnion(v, ref u);
            Assert.Equal("2.5", var.ToStringArray()[0]);
            var.VarType = typeof(bool);
            Assert.True(TryParseValue(typeof(bool), "1", out v));
            InsertIntoUnion(v, ref u);
            Assert.Equal("1", var.ToStringArray()[0]);
            Assert.Equal(typeof(int), ParseValueType("DINT"));
            Assert.Equal(typeof(double), ParseValueType("Double"));
        }

        [Fact]
        public void InfLoadsChangesAndSavesAProjectFile()
        {
            var path = Path.Combine(Repo.NewFolder(), "p.prj");
            File.WriteAllText(path, "[DriveInfo]\r\nver=4.1\r\nname=Drive A\r\n\r\n[Options]\r\nx=a=b\r\n");
            var project = new inf.Inf();
            project.LoadInf(path);
            inf.Inf.Section info;
            Assert.True(project.TryGetSection("DriveInfo", out info));
            Assert.Equal("4.1", info.Items["ver"].Content);
            info.Items["ver"].Content = "4.2";
            project.SaveInf(path);
            Assert.Equal("[DriveInfo]\r\nver=4.2\r\nname=Drive A\r\n\r\n[Options]\r\nx=a=b\r\n\r\n", File.ReadAllText(path));
            Assert.Throws<FileNotFoundException>(() => new inf.Inf().LoadInf(path + ".none"));
        }

        [Fact]
        public void FileUpdaterCopiesTheFirstFoundUpdate()
        {
            var appData = Repo.NewFolder();
            var first = Repo.NewFolder();
            var second = Repo.NewFolder();
            File.WriteAllText(Path.Combine(second, "u.dat"), "second");
            File.WriteAllText(Path.Combine(first, "u.dat"), "first");
            var paths = FileUpdater.HardcodedUpdatePaths;
            var oldAppData = Environment.GetEnvironmentVariable("APPDATA");
            Environment.SetEnvironmentVariable("APPDATA", appData);
            try
            {
                FileUpdater.HardcodedUpdatePaths = new[] { Path.Combine(appData, "none"), first, second };
                Assert.True(FileUpdater.UpdateFile("u.dat"));
                Assert.Equal("first", File.ReadAllText(Path.Combine(appData, "Knight", "u.dat")));
                Assert.False(FileUpdater.UpdateFile("missing.dat"));
            }
            finally
            {
                FileUpdater.HardcodedUpdatePaths = paths;
                Environment.SetEnvironmentVariable("APPDATA", oldAppData);
            }
        }
    }
}
