// Stand-in for the libplctag .NET wrapper (Tag<M,T>, PlcType, Protocol, the mappers in DataTypes and
// NativeImport.plctag), with only the members 001 ABEthIPComms calls. A tag's Read and Write do the
// real work through the project's own EtherNet/IP client, 004 cip_rw: a session on the gateway's TCP
// port 44818, then one Logix ReadTag / WriteTag per element (an array tag "Name" of n elements is
// Name[0] .. Name[n-1]). The client routes through backplane port 1, slot 0, whatever Path says, and
// times out as the platform layer's sockets do.
using System;
using System.Linq;
using BelneNo;
using cip_rw;

namespace libplctag
{
    public enum PlcType
    {
        ControlLogix,
    }

    public enum Protocol
    {
        ab_eip,
    }

    /// <summary>
    /// Turns a tag's elements (as the EtherNet/IP client holds them) into its value and back.
    /// </summary>
    public interface IPlcMapper<T>
    {
        int[] ArrayDimensions { get; set; }
        int? GetElementCount();
        cip.CipElementaryDataType CipType { get; }
        T Decode(Union_Generic[] elements);
        void Encode(T value, Union_Generic[] elements);
    }

    public class Tag<M, T> where M : IPlcMapper<T>, new()
    {
        private readonly M mapper = new M();

        public string Name { get; set; }
        public string Gateway { get; set; }
        public string Path { get; set; }
        public PlcType PlcType { get; set; }
        public Protocol Protocol { get; set; }
        public TimeSpan Timeout { get; set; }
        public T Value { get; set; }

        /// <summary>
        /// The length of an array tag; Value stays null until a read, as in the library.
        /// </summary>
        public int[] ArrayDimensions
        {
            get { return mapper.ArrayDimensions; }
            set { mapper.ArrayDimensions = value; }
        }

        public void Read()
        {
            var elements = NewElements();
            InSession(c =>
            {
                for (int i = 0; i < elements.Length; i++)
                {
                    c.recv_packet = null;
                    c.UnconnectedReadData(c.pathbuilder(ElementName(i)).ToArray(), cip.CipServiceCodes.ReadTag, new[] { elements[i] });
                    Check(c, "read");
                }
            });
            Value = mapper.Decode(elements);
        }

        public void Write()
        {
            var elements = NewElements();
            mapper.Encode(Value, elements);
            InSession(c =>
            {
                for (int i = 0; i < elements.Length; i++)
                {
                    c.recv_packet = null;
                    c.UnconnectedWriteData(c.pathbuilder(ElementName(i)).ToArray(), cip.CipServiceCodes.WriteTag, mapper.CipType, new[] { elements[i] });
                    Check(c, "write");
                }
            });
        }

        private Union_Generic[] NewElements()
        {
            return Enumerable.Range(0, mapper.GetElementCount() ?? 1).Select(i => new Union_Generic()).ToArray();
        }

        /// <summary>
        /// The tag name of element i: the name itself for a scalar; for an array, the name with
        /// its index (counted on from an index the name already ends with).
        /// </summary>
        private string ElementName(int i)
        {
            if (mapper.ArrayDimensions == null)
                return Name;
            int open = Name.LastIndexOf('[');
            if (Name.EndsWith("]") && open >= 0)
                return Name.Substring(0, open) + "[" + (int.Parse(Name.Substring(open + 1, Name.Length - open - 2)) + i) + "]";
            return Name + "[" + i + "]";
        }

        private void InSession(Action<cip> work)
        {
            var c = new cip();
            c.connect(Gateway, "44818");
            if (c.client == null)
                throw new Exception("Tag " + Name + ": no connection to " + Gateway + ": " + c.ex?.Message);
            try
            {
                if (c.TxRegisterSession() != cip.cip_class_no_errors || c.ReceivePacket() != cip.cip_class_no_errors)
                    throw new Exception("Tag " + Name + ": no session with " + Gateway);
                work(c);
            }
            finally
            {
                c.disconnect();
            }
        }

        /// <summary>
        /// The reply to the last request must be there and carry general status 0.
        /// </summary>
        private void Check(cip c, string what)
        {
            if (c.recv_packet == null || c.recv_packet.Count < 14 || c.recv_packet[12] != 0)
                throw new Exception("Tag " + Name + ": " + what + " failed" + (c.recv_packet != null && c.recv_packet.Count > 12 ? ", status " + c.recv_packet[12] : ""));
        }
    }
}

namespace libplctag.NativeImport
{
    public static class plctag
    {
        /// <summary>
        /// There is no native library to extract; kept for the callers that set it.
        /// </summary>
        public static bool ForceExtractLibrary { get; set; } = true;
    }
}
