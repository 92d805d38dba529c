using System;
using System.IO;

namespace BelneNo
{
    public static partial class Interop
    {
        /// <summary>
        /// A remote or local address and port; DGramRecv overwrites it with the sender's.
        /// </summary>
        public class IPEndPoint
        {
            public string address;
            public int port;

            public IPEndPoint(string address, int port)
            {
                this.address = address;
                this.port = port;
            }
        }

        /// <summary>
        /// A numeric IP address (v4 or v6), kept as text.
        /// </summary>
        public class IPAddress
        {
            private readonly string Text;

            private IPAddress(string text)
            {
                Text = text;
            }

            public static bool TryParse(string text, out IPAddress address)
            {
                System.Net.IPAddress parsed;
                address = null;
                if (text == null || !System.Net.IPAddress.TryParse(text, out parsed)) return false;
                address = new IPAddress(parsed.ToString());
                return true;
            }

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// A socket whose work is done by the platform layer through the static events. Open makes
        /// a TCP connection; a socket that is only bound (never opened) is UDP unless its Options
        /// say TCP.
        /// </summary>
        public class PCLSocket
        {
            [Flags]
            public enum SocketOptions
            {
                None = 0,
                TCP = 1 << 0,
                IP6 = 1 << 1,
                KeepAlive = 1 << 2,
                Broadcast = 1 << 3,
                DontRoute = 1 << 4,
                NoDelay = 1 << 5,
                NO_DELAY = NoDelay,
                DisableNagle = NoDelay,
                AUTO_RECONNECT = 1 << 6,
                /// <summary>A Read returns what has arrived instead of waiting for the full count.</summary>
                ReadCached = 1 << 7,
                /// <summary>Writes from several threads go out one whole buffer at a time.</summary>
                WriteSerialized = 1 << 8,
            }

            public class DGramArgs : EventArgs
            {
                public IPEndPoint remote;
                public byte[] buffer;
            }

            public class ListenArgs : EventArgs
            {
                public PCLSocket ServerSocket;
                public int MaxQueueLen;
            }

            public class AcceptArgs : EventArgs
            {
                public PCLSocket ServerSocket;
                public PCLSocket NewSocket;
            }

            public class InterfaceListItem
            {
                public string Name;
                public byte[] MacAddress;
                public string Id;
                public IPAddress[] UnicastAddresses;
            }

            private static EventHandler _OpenSocket;
            public static event EventHandler OpenSocket { add { Hook(ref _OpenSocket, value); } remove { _OpenSocket -= value; } }
            private static EventHandler _CloseSocket;
            public static event EventHandler CloseSocket { add { Hook(ref _CloseSocket, value); } remove { _CloseSocket -= value; } }
            private static EventHandler _GetInterfaceList;
            /// <summary>Sender is the caller's List&lt;InterfaceListItem&gt;, which the handler fills.</summary>
            public static event EventHandler GetInterfaceList { add { Hook(ref _GetInterfaceList, value); } remove { _GetInterfaceList -= value; } }
            private static EventHandler<DGramArgs> _DGramSend;
            public static event EventHandler<DGramArgs> DGramSend { add { Hook(ref _DGramSend, value); } remove { _DGramSend -= value; } }
            private static EventHandler<DGramArgs> _DGramRecv;
            public static event EventHandler<DGramArgs> DGramRecv { add { Hook(ref _DGramRecv, value); } remove { _DGramRecv -= value; } }
            private static EventHandler<DGramArgs> _BindSocket;
            public static event EventHandler<DGramArgs> BindSocket { add { Hook(ref _BindSocket, value); } remove { _BindSocket -= value; } }
            private static EventHandler<ListenArgs> _ListenOnSocket;
            public static event EventHandler<ListenArgs> ListenOnSocket { add { Hook(ref _ListenOnSocket, value); } remove { _ListenOnSocket -= value; } }
            private static EventHandler<AcceptArgs> _AcceptConnection;
            public static event EventHandler<AcceptArgs> AcceptConnection { add { Hook(ref _AcceptConnection, value); } remove { _AcceptConnection -= value; } }

            public SocketOptions Options;
            public string Address;
            public ushort Port;
            public object SocketReference;
            public Stream InStream;
            public Stream OutStream;
            public bool Bound;

            private readonly object WriteLock = new object();

            public void Open(string address, ushort port)
            {
                Address = address;
                Port = port;
                Options |= SocketOptions.TCP;
                _OpenSocket?.Invoke(this, EventArgs.Empty);
            }

            public void Close()
            {
                _CloseSocket?.Invoke(this, EventArgs.Empty);
            }

            public bool CanRead()
            {
                return InStream != null && InStream.CanRead;
            }

            public bool CanWrite()
            {
                return OutStream != null && OutStream.CanWrite;
            }

            /// <summary>
            /// Reads count bytes, waiting for all of them, or with ReadCached what has arrived (at
            /// least one byte). Returns the number read; fewer than count only when the peer closed.
            /// </summary>
            public int Read(byte[] buffer, int offset, int count)
            {
                if ((Options & SocketOptions.ReadCached) != 0)
                    return WaitReadable().InStream.Read(buffer, offset, count);
                int total = 0;
                while (total < count)
                {
                    int n = WaitReadable().InStream.Read(buffer, offset + total, count - total);
                    if (n <= 0) break;
                    total += n;
                }
                return total;
            }

            /// <summary>
            /// Waits at most the socket's receive timeout for data: under Mono a blocked read starts
            /// its timeout again whenever the runtime signals the thread, so it may never expire.
            /// </summary>
            private PCLSocket WaitReadable()
            {
                var socket = SocketReference as System.Net.Sockets.Socket;
                if (socket != null && socket.ReceiveTimeout > 0 && !socket.Poll(socket.ReceiveTimeout * 1000, System.Net.Sockets.SelectMode.SelectRead))
                    throw new IOException("No data within the receive timeout.");
                return this;
            }

            public void Write(byte[] buffer, int offset, int count)
            {
                if ((Options & SocketOptions.WriteSerialized) != 0)
                {
                    lock (WriteLock)
                    {
                        OutStream.Write(buffer, offset, count);
                        OutStream.Flush();
                    }
                }
                else
                {
                    OutStream.Write(buffer, offset, count);
                    OutStream.Flush();
                }
            }

            /// <summary>
            /// Sends one datagram to remote.
            /// </summary>
            public void Send(byte[] buffer, int offset, int count, IPEndPoint remote)
            {
                var data = new byte[count];
                Array.Copy(buffer, offset, data, 0, count);
                _DGramSend?.Invoke(this, new DGramArgs { remote = remote, buffer = data });
            }

            /// <summary>
            /// Waits for one datagram; remote is set to its sender.
            /// </summary>
            public byte[] Receive(IPEndPoint remote)
            {
                var args = new DGramArgs { remote = remote };
                _DGramRecv?.Invoke(this, args);
                return args.buffer;
            }

            public void Bind(IPEndPoint local)
            {
                _BindSocket?.Invoke(this, new DGramArgs { remote = local });
            }
        }
    }
}
