/*
 * Translates between the Protocols enum, the display names that stand for it, and new protocol
 * objects. GetProtocolName and GetProtocolByName are mirror-image switches, so a name written out
 * reads back to the same value. GetNewProtocolInstance turns that value into a fresh protocol
 * object. The legacy name "Modbus" is accepted on read but never produced on write.
 */
using BelneNo;

using ModbusComms;
using ABEthIPComms;
using S7Comms;
using ProfinetComms;
using U5KComms;

namespace KnightProto
{
    public static class ProtocolSelector
    {
        /// <summary>
        /// None, Unknown and any other unlisted value fall to default and give an empty string.
        /// Reading that string back gives None, so Unknown does not survive a round trip.
        /// </summary>
        public static string GetProtocolName(Protocols proto)
        {
            switch (proto)
            {
                case Protocols.ModbusTCP:
                    return "Modbus TCP";
                case Protocols.EtherNetIP_AB:
                    return "EtherNet/IP AB";
                case Protocols.S7:
                    return "S7";
                case Protocols.SINAMICS:
                    return "SINAMICS";
                case Protocols.Profinet:
                    return "Profinet";
                case Protocols.U5K:
                    return "U5K";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Matching is exact and case-sensitive, so "modbus tcp" is not recognised; a null or
        /// unrecognised name goes to default.
        /// </summary>
        public static Protocols GetProtocolByName(string name)
        {
            switch (name)
            {
                case "Modbus": //backwards compatibility
                case "Modbus TCP":
                    return Protocols.ModbusTCP;
                case "EtherNet/IP AB":
                    return Protocols.EtherNetIP_AB;
                case "S7":
                    return Protocols.S7;
                case "SINAMICS":
                    return Protocols.SINAMICS;
                case "Profinet":
                    return Protocols.Profinet;
                case "U5K":
                    return Protocols.U5K;
                default:
                    System.Diagnostics.Debug.WriteLine("Requested protocol has not been implemented.");
                    return Protocols.None;
            }
        }
        /// <summary>
        /// Each call constructs a new object rather than returning a shared one.
        /// </summary>
        public static Protocol GetNewProtocolInstance(Protocols proto)
        {
            switch (proto)
            {
                case Protocols.ModbusTCP:
                    return new ModbusProtocol();
                case Protocols.EtherNetIP_AB:
                    return new ABEthIPProtocol();
                case Protocols.S7:
                    return new S7Protocol();
                case Protocols.SINAMICS:
                    return new SINAMICSProtocol();
                case Protocols.Profinet:
                    return new ProfinetProtocol();
                case Protocols.U5K:
                    return new U5KProtocol();
                // None, Unknown or any undefined value cast to Protocols reaches here, so callers
                // must check the result for null before using it.
                default:
                    System.Diagnostics.Debug.WriteLine("Selected communications protocol has not been implemented.");
                    return null;
            }
        }


    }
}
