/*
 * Reads and writes Allen-Bradley ControlLogix tags over EtherNet/IP through libplctag, behind the
 * BelneNo.Protocol interface. Connect stores the gateway address and routing path and checks that
 * the gateway answers on TCP. BuildTag reads those two fields each time Get or Set makes a tag.
 * Get and Set walk a list of DriveVar entries, choose a libplctag mapper from each entry's VarType
 * and Buffer length, and copy values between the tag and the entry's Buffer slots. Each access
 * builds a new tag and does one synchronous read or write. LastError goes from BUSY to NO_ERROR,
 * or to a specific error code when an exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using BelneNo;
using libplctag;
using libplctag.DataTypes;

namespace ABEthIPComms
{
    /// <summary>
    /// No connection object is kept between calls. Only the gateway and path strings carry over
    /// from Connect to later Get and Set calls.
    /// </summary>
    public class ABEthIPProtocol : BelneNo.Protocol
    {
        #region Constructors

        public ABEthIPProtocol()
            : base()
        { }

        #endregion

        #region Private Members

        /// <summary>
        /// Gateway IP address that BuildTag passes to each tag. It is empty before Connect and
        /// after Disconnect.
        /// </summary>
        private string gateway = "";
        /// <summary>
        /// Routing path from the gateway to the controller, copied into each tag just as it was
        /// given to Connect.
        /// </summary>
        private string path = "";
        /// <summary>
        /// Milliseconds each tag read or write may take, converted to a TimeSpan in BuildTag.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 3000;
        private const PlcType PLC_TYPE = PlcType.ControlLogix;
        private const libplctag.Protocol PROTOCOL = libplctag.Protocol.ab_eip;

        #endregion

        #region Methods

        /// <summary>
        /// Connect is only a reachability probe. It opens no session that Get or Set later reuse.
        /// </summary>
        public override void Connect(string gateway, string path)
        {
            // BUSY marks that a call is in progress. It is replaced by NO_ERROR on success and by
            // CONNECT_ERROR on a failed probe.
            LastError = ErrorCode.BUSY;

            // The address and path are stored before the probe, so they stay set even if the probe
            // throws.
            this.gateway = gateway;
            this.path = path;

            try
            {
                // Stops libplctag from extracting its bundled native library. The empty catch
                // means a failure to set this never stops Connect.
                libplctag.NativeImport.plctag.ForceExtractLibrary = false;
            }
            catch { }

            // The using block disposes the client, closing the probe socket as soon as the check
            // is done.
            using(TcpClient client = new TcpClient())
            {
                try
                {
                    // IPAddress.Parse accepts only a literal address, so a host name fails here
                    // with FormatException and is reported as CONNECT_ERROR. 44818 is the standard
                    // EtherNet/IP TCP port.
                    client.Connect(IPAddress.Parse(gateway), 44818);
                }
                catch(Exception ex)
                {
                    LastError = ErrorCode.CONNECT_ERROR;
                    // Only the message is carried over, so callers get a plain Exception rather
                    // than the SocketException or FormatException type.
                    throw new Exception(ex.Message);
                }
            }//using TCP client

            LastError = ErrorCode.NO_ERROR;
        }//Connect

        /// <summary>
        /// No socket is held, so disconnecting only clears the stored strings. Tags built after
        /// this get an empty gateway and path.
        /// </summary>
        public override void Disconnect()
        {
            LastError = ErrorCode.BUSY;
            gateway = "";
            path = "";
            LastError = ErrorCode.NO_ERROR;
        }//Disconnect

        /// <summary>
        /// Reads every entry in order, one tag read per entry. If any read throws, the loop stops,
        /// entries already read keep their new values, and later entries are left unchanged.
        /// </summary>
        public override void Get(List<BelneNo.DriveVar> Variables)
        {
            try {
                LastError = ErrorCode.BUSY;

                foreach(DriveVar var in Variables) {
                    // Scalar value
                    if(var.Buffer.Count == 1) {
                        // Types map as sbyte to SINT, short to INT, int to DINT, long to LINT,
                        // float to REAL and double to LREAL. An entry whose VarType is none of
                        // these is skipped without error.
                        if(var.VarType == typeof(sbyte)) {
                            // With a Buffer length of 1, BuildTag leaves ArrayDimensions null, so
                            // the tag reads a single element.
                            Tag<SintPlcMapper, sbyte> tag = BuildTag<SintPlcMapper, sbyte>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            // The cast keeps the bit pattern, so a SINT of -1 is stored in y0 as
                            // 255.
                            var.Buffer[0].y0 = (byte)tag.Value;
                        }
                        else if(var.VarType == typeof(short)) {
                            Tag<IntPlcMapper, short> tag = BuildTag<IntPlcMapper, short>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            var.Buffer[0].i16 = tag.Value;
                        }
                        else if(var.VarType == typeof(int)) {
                            Tag<DintPlcMapper, int> tag = BuildTag<DintPlcMapper, int>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            var.Buffer[0].i32 = tag.Value;
                        }
                        else if(var.VarType == typeof(long)) {
                            Tag<LintPlcMapper, long> tag = BuildTag<LintPlcMapper, long>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            var.Buffer[0].i64 = tag.Value;
                        }
                        else if(var.VarType == typeof(float)) {
                            Tag<RealPlcMapper, float> tag = BuildTag<RealPlcMapper, float>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            var.Buffer[0].f = tag.Value;
                        }
                        else if(var.VarType == typeof(double)) {
                            Tag<LrealPlcMapper, double> tag = BuildTag<LrealPlcMapper, double>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            var.Buffer[0].d = tag.Value;
                        }
                    }//scalar
                    else if(var.Buffer.Count > 1) {
                        // An entry with an empty Buffer matches neither branch and is skipped.
                        if(var.VarType == typeof(sbyte)) {
                            // The tag is built with an array dimension equal to Buffer.Count, so
                            // the index range of tag.Value matches the Buffer slots being filled.
                            Tag<SintPlcMapper, sbyte[]> tag = BuildTag<SintPlcMapper, sbyte[]>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                var.Buffer[i].y0 = (byte)tag.Value[i];
                            }
                        }
                        else if(var.VarType == typeof(short)) {
                            Tag<IntPlcMapper, short[]> tag = BuildTag<IntPlcMapper, short[]>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                var.Buffer[i].i16 = tag.Value[i];
                            }
                        }
                        else if(var.VarType == typeof(int)) {
                            Tag<DintPlcMapper, int[]> tag = BuildTag<DintPlcMapper, int[]>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                var.Buffer[i].i32 = tag.Value[i];
                            }
                        }
                        else if(var.VarType == typeof(long)) {
                            Tag<LintPlcMapper, long[]> tag = BuildTag<LintPlcMapper, long[]>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                var.Buffer[i].i64 = tag.Value[i];
                            }
                        }
                        else if(var.VarType == typeof(float)) {
                            Tag<RealPlcMapper, float[]> tag = BuildTag<RealPlcMapper, float[]>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                var.Buffer[i].f = tag.Value[i];
                            }
                        }
                        else if(var.VarType == typeof(double)) {
                            Tag<LrealPlcMapper, double[]> tag = BuildTag<LrealPlcMapper, double[]>(var.StartAddress, var.Buffer.Count);
                            tag.Read();
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                var.Buffer[i].d = tag.Value[i];
                            }
                        }
                    }
                }

                // No step in the loop changes LastError, so a pass with no exception always ends
                // here with NO_ERROR.
                if(LastError == ErrorCode.BUSY) {
                    LastError = ErrorCode.NO_ERROR;
                }
            }
            catch(Exception ex) {
                // READ_ERROR covers a failure from any entry. The message does not say which entry
                // failed.
                LastError = ErrorCode.READ_ERROR;
                throw new Exception(ex.Message);
            }
        }//Get

        /// <summary>
        /// Writes each entry in order, one tag write per entry. If any write throws, earlier
        /// entries have already been written to the controller and later ones have not.
        /// </summary>
        public override void Set(List<BelneNo.DriveVar> Variables)
        {
            try
            {
                LastError = ErrorCode.BUSY;

                foreach(DriveVar var in Variables) {
                    // Scalar value
                    if(var.Buffer.Count == 1) {
                        if(var.VarType == typeof(sbyte)) {
                            Tag<SintPlcMapper, sbyte> tag = BuildTag<SintPlcMapper, sbyte>(var.StartAddress, var.Buffer.Count);
                            // In the default unchecked context the cast wraps, so a y0 of 200 is
                            // written as the SINT -56.
                            tag.Value = (sbyte)var.Buffer[0].y0;
                            tag.Write();
                        }
                        else if(var.VarType == typeof(short)) {
                            // Each scalar write sends one element at the tag name, with no read
                            // first.
                            Tag<IntPlcMapper, short> tag = BuildTag<IntPlcMapper, short>(var.StartAddress, var.Buffer.Count);
                            tag.Value = var.Buffer[0].i16;
                            tag.Write();
                        }
                        else if(var.VarType == typeof(int)) {
                            Tag<DintPlcMapper, int> tag = BuildTag<DintPlcMapper, int>(var.StartAddress, var.Buffer.Count);
                            tag.Value = var.Buffer[0].i32;
                            tag.Write();
                        }
                        else if(var.VarType == typeof(long)) {
                            Tag<LintPlcMapper, long> tag = BuildTag<LintPlcMapper, long>(var.StartAddress, var.Buffer.Count);
                            tag.Value = var.Buffer[0].i64;
                            tag.Write();
                        }
                        else if(var.VarType == typeof(float)) {
                            Tag<RealPlcMapper, float> tag = BuildTag<RealPlcMapper, float>(var.StartAddress, var.Buffer.Count);
                            tag.Value = var.Buffer[0].f;
                            tag.Write();
                        }
                        else if(var.VarType == typeof(double)) {
                            Tag<LrealPlcMapper, double> tag = BuildTag<LrealPlcMapper, double>(var.StartAddress, var.Buffer.Count);
                            tag.Value = var.Buffer[0].d;
                            tag.Write();
                        }
                    }//scalar
                    else if(var.Buffer.Count > 1) {
                        // Array writes send all Buffer.Count elements in one write, starting at
                        // StartAddress.
                        if(var.VarType == typeof(sbyte)) {
                            Tag<SintPlcMapper, sbyte[]> tag = BuildTag<SintPlcMapper, sbyte[]>(var.StartAddress, var.Buffer.Count);
                            // A new tag's Value is null until a read, so the elements go into an
                            // array of the tag's length.
                            tag.Value = new sbyte[var.Buffer.Count];
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                tag.Value[i] = (sbyte)var.Buffer[i].y0;
                            }
                            // The write happens only after every element of the new array is
                            // filled, so no partly filled array is sent.
                            tag.Write();
                        }
                        else if(var.VarType == typeof(short)) {
                            Tag<IntPlcMapper, short[]> tag = BuildTag<IntPlcMapper, short[]>(var.StartAddress, var.Buffer.Count);
                            tag.Value = new short[var.Buffer.Count];
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                tag.Value[i] = var.Buffer[i].i16;
                            }
                            tag.Write();
                        }
                        else if(var.VarType == typeof(int)) {
                            Tag<DintPlcMapper, int[]> tag = BuildTag<DintPlcMapper, int[]>(var.StartAddress, var.Buffer.Count);
                            tag.Value = new int[var.Buffer.Count];
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                tag.Value[i] = var.Buffer[i].i32;
                            }
                            tag.Write();
                        }
                        else if(var.VarType == typeof(long)) {
                            Tag<LintPlcMapper, long[]> tag = BuildTag<LintPlcMapper, long[]>(var.StartAddress, var.Buffer.Count);
                            tag.Value = new long[var.Buffer.Count];
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                tag.Value[i] = var.Buffer[i].i64;
                            }
                            tag.Write();
                        }
                        else if(var.VarType == typeof(float)) {
                            Tag<RealPlcMapper, float[]> tag = BuildTag<RealPlcMapper, float[]>(var.StartAddress, var.Buffer.Count);
                            tag.Value = new float[var.Buffer.Count];
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                tag.Value[i] = var.Buffer[i].f;
                            }
                            tag.Write();
                        }
                        else if(var.VarType == typeof(double)) {
                            Tag<LrealPlcMapper, double[]> tag = BuildTag<LrealPlcMapper, double[]>(var.StartAddress, var.Buffer.Count);
                            tag.Value = new double[var.Buffer.Count];
                            for(int i = 0; i < var.Buffer.Count; i++) {
                                tag.Value[i] = var.Buffer[i].d;
                            }
                            tag.Write();
                        }
                    }
                }

                // A pass with no exception always reaches NO_ERROR, because nothing in the loop
                // sets LastError.
                if (LastError == ErrorCode.BUSY)
                {
                    LastError = ErrorCode.NO_ERROR;
                }
            }
            catch (Exception ex)
            {
                // WRITE_ERROR is set before the rethrow, so callers that check LastError after
                // catching see why the call failed.
                LastError = ErrorCode.WRITE_ERROR;
                throw new Exception(ex.Message);
            }
        }//Set

        /// <summary>
        /// Builds a tag from the current gateway and path fields and the fixed PLC type, protocol
        /// and timeout. M needs a parameterless constructor so that Tag can create the mapper for
        /// element type T.
        /// </summary>
        private Tag<M, T> BuildTag<M, T>(string name, int size)
            where M : IPlcMapper<T>, new()
        {
            // A size of 1 or less gives null ArrayDimensions, so the tag is scalar. A size of 5
            // gives dimensions {5}, so the tag covers five elements starting at the named tag.
            Tag<M, T> tag = new Tag<M, T>()
            {
                Name = name,
                Gateway = gateway,
                Path = path,
                PlcType = PLC_TYPE,
                Protocol = PROTOCOL,
                ArrayDimensions = size > 1 ? new int[] { size } : null,
                Timeout = TimeSpan.FromMilliseconds(DEFAULT_TIMEOUT)
            };
            // The tag is returned without a read or write. The caller's Read or Write call is the
            // first contact with the controller.
            return tag;
        }

        #endregion
    }
}
