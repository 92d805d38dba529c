using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelneNo;
using DceRpc;

namespace ProfinetComms
{
    /// <summary>
    /// PROFINET IO acyclic access as an IO controller: connectionless DCE/RPC over UDP to the
    /// device's RPC port. Connect sets up an AR (connect request, then the PrmEnd control
    /// request), Get and Set read and write records, Disconnect releases the AR.
    /// Address is the device's IP; Port is its RPC port (34964 when empty or not a number).
    /// A DriveVar's StartAddress names the record: "index", or "slot,subslot,index" (decimal or
    /// 0x hex; slot 0 and subslot 1 when left out). The record holds the elements back to back,
    /// big-endian.
    /// </summary>
    public class ProfinetProtocol : Protocol
    {
        private const ushort DefaultRpcPort = 34964;
        private const ushort RtUdpPort = 0x8892;

        private enum OpNums : ushort { Connect = 0, Release = 1, Read = 2, Write = 3, Control = 4 }

        private static readonly Guid DeviceInterfaceUUID = new Guid("dea00001-6c97-11d1-8271-00a02442df7d");
        /// <summary>PNIO object UUID of instance 1 (device and vendor id left 0).</summary>
        private static readonly Guid ObjectUUID = new Guid("dea00000-6c97-11d1-8271-000100000000");

        public Interop.PCLSocket sock;
        private Interop.IPEndPoint ep;
        private Guid ActivityUUID;
        private uint RpcSequence = 0;
        private ushort RecordSequence = 0;
        private ushort SessionKey;

        #region Init
        public override void Connect(string Address, string Port)
        {
            LastError = ErrorCode.BUSY;

            int port;
            if (!int.TryParse(Port, out port))
                port = DefaultRpcPort;

            try
            {
                sock = new Interop.PCLSocket();
                sock.Bind(new Interop.IPEndPoint("0.0.0.0", 0));
                ep = new Interop.IPEndPoint(Address, port);
                ActivityUUID = Guid.NewGuid();
                SessionKey = (ushort)NewTXID();

                var ar = new ARBlockRequest
                {
                    ARType = ARTypes.IOCARSingle,
                    SessionKey = SessionKey,
                    InitiatorObjectUUID = ObjectUUID,
                    ArProperties = ARPropertyFlags.StateActive | ARPropertyFlags.ParameterizationServerCMInitiator,
                    ActivityTimeoutFactor = 100,
                    UdpRtPort = RtUdpPort,
                    StationName = Environment.MachineName,
                };
                ar.NewARUUID();

                var blocks = new List<ProfinetIoCmBlock> { ar };
                foreach (IOCRTypes type in new[] { IOCRTypes.InputCR, IOCRTypes.OutputCR })
                {
                    blocks.Add(new IOCRBlockRequest
                    {
                        IOCRType = type,
                        IOCRReference = (ushort)type,
                        LT = RtUdpPort,
                        IOCRProperties = IOCRPropertyFlags.RTClass2,
                        DataLength = 40,
                        FrameID = (ushort)(0x8000 + type),
                        SendClockFactor = 32,
                        ReductionRatio = 32,
                        Phase = 1,
                        FrameSendOffset = 0xFFFFFFFF,
                        WatchdogFactor = 3,
                        DataHoldFactor = 3,
                        IOCRTagHeader = 0xC000,
                        Api = new[] { new IoCrApi { IoDataObjects = new[] { new IoDataObject { Slot = 0, Subslot = 1 } }, IOCS = new[] { new IoDataObject { Slot = 0, Subslot = 1, FrameOffset = 1 } } } },
                    });
                }
                blocks.Add(new AlarmCRBlockRequest
                {
                    LT = RtUdpPort,
                    RTATimeoutFactor = 1,
                    RTARetries = 3,
                    LocalAlarmReference = 1,
                    MaxAlarmDataLength = 200,
                    AlarmCRTagHeaderHigh = 0xC000,
                    AlarmCRTagHeaderLow = 0xA000,
                });
                blocks.Add(new ExpectedSubmoduleBlockRequest
                {
                    Api = new[] { new ExpectedSubmoduleApi { Slot = 0, ModuleIdentNumber = 1, Submodules = new[] { new ExpectedSubmodule { Subslot = 1, SubmoduleIdentNumber = 1 } } } },
                });

                var reply = Call(OpNums.Connect, blocks.ToArray());
                if (reply == null || !reply.Status.IsOk || FindBlock<ARBlockResponse>(reply.Data, BlockTypes.ARBlockResponse) == null)
                {
                    LastError = ErrorCode.CONNECT_ERROR;
                    sock.Close();
                    return;
                }

                var control = new IODControlRequest { ARUUID = ARBlockRequest.ARUUID, SessionKey = SessionKey, ControlCommand = ControlCommandFlags.PrmEnd };
                reply = Call(OpNums.Control, control);
                var done = reply == null ? null : FindBlock<IODControlResponse>(reply.Data, BlockTypes.IODControlRes);
                if (reply == null || !reply.Status.IsOk || done == null || (done.ControlCommand & ControlCommandFlags.Done) == 0)
                {
                    LastError = ErrorCode.CONNECT_ERROR;
                    sock.Close();
                    return;
                }

                LastError = ErrorCode.NO_ERROR;
            }
            catch (Exception ex)
            {
                LastError = ErrorCode.CONNECT_ERROR;
                sock?.Close();
            }
        }

        public override void Disconnect()
        {
            LastError = ErrorCode.BUSY;

            try
            {
                Call(OpNums.Release, new IODReleaseRequest { ARUUID = ARBlockRequest.ARUUID, SessionKey = SessionKey, ControlCommand = ControlCommandFlags.Release });
            }
            catch (Exception ex)
            {
            }
            sock?.Close();

            LastError = ErrorCode.NO_ERROR;
        }
        #endregion

        #region Records
        public override void Get(List<DriveVar> Variables)
        {
            lock (LockObject)
            {
                LastError = ErrorCode.BUSY;
                try
                {
                    foreach (DriveVar var in Variables)
                    {
                        ushort slot, subslot, index;
                        ParseAddress(var.StartAddress, out slot, out subslot, out index);

                        var request = new IODReadRequest { ARUUID = ARBlockRequest.ARUUID, SequenceNumber = RecordSequence++, Slot = slot, Subslot = subslot, Index = index };
                        var reply = Call(OpNums.Read, request);
                        if (reply == null || !reply.Status.IsOk)
                        {
                            LastError = ErrorCode.READ_ERROR;
                            continue;
                        }

                        var header = new IODReadResponse();
                        var record = reply.Data.Skip(header.FromByteArray(reply.Data, 0)).ToArray();
                        int size = VarSize(var.VarType);
                        if (record.Length < size * var.Buffer.Count)
                        {
                            LastError = ErrorCode.READ_ERROR;
                            continue;
                        }
                        for (int i = 0; i < var.Buffer.Count; i++)
                        {
                            // Big-endian on the wire: the first byte is the highest.
                            ulong value = 0;
                            for (int b = 0; b < size; b++)
                                value = (value << 8) | record[i * size + b];
                            var.Buffer[i].u64 = value;
                        }
                    }

                    if (LastError == ErrorCode.BUSY)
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
                        ushort slot, subslot, index;
                        ParseAddress(var.StartAddress, out slot, out subslot, out index);

                        int size = VarSize(var.VarType);
                        var record = new List<byte>();
                        foreach (Union_Generic element in var.Buffer)
                            for (int b = size - 1; b >= 0; b--)
                                record.Add((byte)(element.u64 >> (8 * b)));

                        var request = new IODWriteRequest { ARUUID = ARBlockRequest.ARUUID, SequenceNumber = RecordSequence++, Slot = slot, Subslot = subslot, Index = index, RecordData = record.ToArray() };
                        var reply = Call(OpNums.Write, request);
                        var written = reply == null ? null : FindBlock<IODWriteResponse>(reply.Data, BlockTypes.IODWriteResHeader);
                        if (reply == null || !reply.Status.IsOk || written == null || !written.Status.IsOk)
                            LastError = ErrorCode.WRITE_ERROR;
                    }

                    if (LastError == ErrorCode.BUSY)
                        LastError = ErrorCode.NO_ERROR;
                }
                catch (Exception ex)
                {
                    LastError = ErrorCode.WRITE_ERROR;
                }
            }
        }

        private static void ParseAddress(string address, out ushort slot, out ushort subslot, out ushort index)
        {
            var parts = address.Split(',').Select(p => p.Trim()).Select(p => p.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? ushort.Parse(p.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : ushort.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            slot = parts.Length == 3 ? parts[0] : (ushort)0;
            subslot = parts.Length == 3 ? parts[1] : (ushort)1;
            index = parts[parts.Length - 1];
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

        #region RPC
        /// <summary>
        /// Sends one PNIO request to the device and waits for the response with its sequence
        /// number; null when the device answers with something other than a response.
        /// </summary>
        private PnioResponse Call(OpNums opnum, params ProfinetIoCmBlock[] blocks)
        {
            var request = new DceRpcPacket(new PnioRequest { Blocks = blocks })
            {
                Flags1 = Flags1Bits.LastFragment | Flags1Bits.Idempotent,
                ObjectUUID = ObjectUUID,
                InterfaceUUID = DeviceInterfaceUUID,
                ActivityUUID = ActivityUUID,
                SequenceNum = RpcSequence++,
                OperationNum = (ushort)opnum,
            };
            var bytes = request.ToByteArray();
            sock.Send(bytes, 0, bytes.Length, ep);

            var reply = new DceRpcPacket();
            byte[] received;
            do
            {
                received = sock.Receive(new Interop.IPEndPoint(ep.address, ep.port));
                reply.FromByteArray(received, 0, received.Length);
            } while (reply.SequenceNum != request.SequenceNum);

            if (reply.PacketType != PacketTypes.Response)
                return null;
            var response = new PnioResponse();
            response.FromByteArray(received, 80, reply.FragmentLen);
            return response;
        }

        /// <summary>
        /// The first block of the given type among the blocks of a response, or null.
        /// </summary>
        private static T FindBlock<T>(byte[] data, BlockTypes type) where T : ProfinetIoCmBlock, new()
        {
            int offset = 0;
            while (offset + 6 <= data.Length)
            {
                var header = new ProfinetIoCmBlockHeader();
                header.FromByteArray(data, offset);
                if (header.BlockType == type)
                {
                    var block = new T();
                    block.FromByteArray(data, offset);
                    return block;
                }
                offset += 4 + header.BlockLength;
            }
            return null;
        }

        /// <summary>
        /// NDR body of a request: ArgsMaximum, ArgsLength, the array info, then the blocks.
        /// The four-byte counts are little-endian, as the DCE/RPC header's data representation
        /// says; the blocks are big-endian.
        /// </summary>
        private class PnioRequest : DceRpcPayload
        {
            public const uint ArgsMaximum = 16384;
            public ProfinetIoCmBlock[] Blocks = new ProfinetIoCmBlock[0];

            public override byte[] ToByteArray()
            {
                var args = new List<byte>();
                foreach (var block in Blocks)
                    args.AddRange(block.ToByteArray());

                var ret = new List<byte>();
                ret.AddRange(Interop.ToByteArray(Interop.ReverseByteOrder(ArgsMaximum)));
                ret.AddRange(Interop.ToByteArray(Interop.ReverseByteOrder((uint)args.Count)));
                ret.AddRange(new ProfinetIoCmArrayInfo { MaxSize = ArgsMaximum, ActualSize = (uint)args.Count }.ToByteArray());
                ret.AddRange(args);
                return ret.ToArray();
            }

            public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
            {
                var argsLength = Interop.ReverseByteOrder(Interop.U32FromByteArray(payload.Skip(offset + 4).Take(4).ToArray()));
                return 20 + (int)argsLength;
            }
        }

        /// <summary>
        /// NDR body of a response: the PNIO status, ArgsLength, the array info, then the blocks
        /// (kept as bytes in Data).
        /// </summary>
        private class PnioResponse : DceRpcPayload
        {
            public StatusResponse Status = new StatusResponse();
            public byte[] Data = new byte[0];

            public override byte[] ToByteArray()
            {
                var ret = new List<byte>();
                ret.AddRange(Status.ToByteArray());
                ret.AddRange(Interop.ToByteArray(Interop.ReverseByteOrder((uint)Data.Length)));
                ret.AddRange(new ProfinetIoCmArrayInfo { MaxSize = (uint)Data.Length, ActualSize = (uint)Data.Length }.ToByteArray());
                ret.AddRange(Data);
                return ret.ToArray();
            }

            public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
            {
                Status.FromByteArray(payload, offset);
                var argsLength = Interop.ReverseByteOrder(Interop.U32FromByteArray(payload.Skip(offset + 4).Take(4).ToArray()));
                Data = payload.Skip(offset + 20).Take((int)argsLength).ToArray();
                return 20 + Data.Length;
            }
        }
        #endregion
    }
}
