using System.Collections.Generic;
using System.Threading;

namespace BelneNo
{
    /// <summary>
    /// Base of the drive protocols: connect, disconnect, and read or write lists of DriveVar.
    /// </summary>
    public abstract class Protocol
    {
        /// <summary>
        /// Each protocol tests its own name for success, so SUCCESS, NO_ERROR, NONE and NoError
        /// are one value.
        /// </summary>
        public enum ErrorCode
        {
            SUCCESS = 0,
            NO_ERROR = SUCCESS,
            NONE = SUCCESS,
            NoError = SUCCESS,
            BUSY,
            BADARG,
            BADSOCK,
            CONNECT,
            READ,
            WRITE,
            CONNECT_ERROR,
            READ_ERROR,
            WRITE_ERROR,
            InvalidPayload,
            InvalidArgument,
            ConnectionFailure,
            NotConnected,
            ReceiveError,
            WriteError,
        }

        public ErrorCode LastError = ErrorCode.SUCCESS;

        protected object LockObject = new object();

        private int TxidCounter = 0;

        public Protocol()
        {
        }

        public abstract void Connect(string Address, string Port);

        public abstract void Disconnect();

        public abstract void Get(List<DriveVar> Variables);

        public abstract void Set(List<DriveVar> Variables);

        /// <summary>
        /// A new transaction id for each request.
        /// </summary>
        protected int NewTXID()
        {
            return Interlocked.Increment(ref TxidCounter);
        }
    }
}
