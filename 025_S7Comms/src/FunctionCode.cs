using System;

namespace S7Comms
{
    /* DB2   is CU320.
     * DBs 500-510 should be Power Module
     * DBs 601-618 Control Unit and under, as well as BICO calculations.
     * DBs 700+ Encoders
     * 
     * With PNS, there is no way to access subsubindexes, so it's very important to remember what the actual DB address is.
     * Half of the API stuff is meaningless when using the routed PLC; so just use the DB address correctly and that's all you need to do.
     */

    public enum FunctionCode : byte
    {
        /* NOTE: S7 Function Codes are slightly different than Siemens-speak function codes.
         * This is because there's a PNU, or Parameter Number, in between them.
         * Thus if you want to do stuff with Siemens-speak function codes you need to use 
         * the PLC instead of, say, an NCP or CP Device.
         */
        //All API ----
        Response = 0x02,      //Response type; partial data means more is coming.
        /// <summary>
        /// These byte values go into the function-code field of a request.
        /// </summary>
        Read = 0x04,          //Read variables.
        Write = 0x05,         //Write variables.
        //APIs that can probably be safely ignored (for now) ----
        Negotiate = 0xF0,
        //Downloads that can be done without hardware-specific library calls ----
        Start = 0x28,       //Start Uploading Data.  Can also be used to start machinery if certain options have been set.
        Stop = 0x29,        //Stop uploading data or stop machinery if certain options have been set.
        //Upload; likely not necessary ----
        StartUpload = 0x1D,
        Upload = 0x1E,       //Begin/Continue
        EndUpload = 0x1F,
        //Downloads that are likely to require hardware-specific library calls (ie SINUMERIK)
        ReqDownload = 0x1A,
        Download = 0x1B,
        DownloadEnded = 0x1C,
        //Control: essnentially start/stop
        Control = 0x28
    }
}
