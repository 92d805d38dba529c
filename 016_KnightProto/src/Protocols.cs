using System;

namespace KnightProto
{
    public enum Protocols : ushort
    {
        None = 0,
        ModbusTCP = 1,
        EtherNetIP_AB = 2,
        S7 = 3,
        SINAMICS = 4, //technically S7, since they're the same protocol
        Profinet = 5,
        U5K = 6,
        /// <summary>
        /// Unknown is distinct from None, and none of the ProtocolSelector methods handle it, so it
        /// falls to their defaults.
        /// </summary>
        Unknown = UInt16.MaxValue,
    }
}
