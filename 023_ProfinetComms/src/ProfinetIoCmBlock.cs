using DceRpc;

namespace ProfinetComms
{
    /// <summary>
    /// Base of every PROFINET IO CM block: a DCE/RPC payload that starts with a block header. Each
    /// block fills in BlockHeader while it writes itself and replaces it while it reads.
    /// </summary>
    public abstract class ProfinetIoCmBlock : DceRpcPayload
    {
        public ProfinetIoCmBlockHeader BlockHeader = new ProfinetIoCmBlockHeader();
    }
}
