/*
 * Contract that lets DceRpcPacket serialize and parse its body.
 */
namespace DceRpc
{
    public abstract class DceRpcPayload
    {
        public abstract byte[] ToByteArray();
        public abstract int FromByteArray(byte[] payload, int offset = 0, int len = 0);
    }
}
