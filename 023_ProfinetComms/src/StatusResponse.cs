using DceRpc;

namespace ProfinetComms
{
    /// <summary>
    /// PNIO status: ErrorCode, ErrorDecode, ErrorCode1 and ErrorCode2, one byte each; all zero is
    /// success.
    /// </summary>
    public class StatusResponse : DceRpcPayload
    {
        public byte ErrorCode;
        public byte ErrorDecode;
        public byte ErrorCode1;
        public byte ErrorCode2;

        public bool IsOk
        {
            get { return ErrorCode == 0 && ErrorDecode == 0 && ErrorCode1 == 0 && ErrorCode2 == 0; }
        }

        public override byte[] ToByteArray()
        {
            return new byte[] { ErrorCode, ErrorDecode, ErrorCode1, ErrorCode2 };
        }

        public override int FromByteArray(byte[] payload, int offset = 0, int len = 0)
        {
            ErrorCode = payload[offset];
            ErrorDecode = payload[offset + 1];
            ErrorCode1 = payload[offset + 2];
            ErrorCode2 = payload[offset + 3];

            return 4;
        }
    }
}
