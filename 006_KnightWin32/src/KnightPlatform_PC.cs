/*
 * Supplies the Windows desktop implementations for platform hooks declared in BelneNo.Interop,
 * covering serial ports, sockets, file streams, directories and files. Initialize subscribes
 * static handlers to static events on the interop classes, so raising an event there runs the
 * matching System.IO, System.IO.Ports or System.Net call here. Handlers read their inputs from
 * sender (the interop object, or a list to fill) or from the event args. They write results back
 * onto the same objects, such as PortReference, SocketReference, the streams, buf or Exists. No
 * handler here is attached until Initialize has run.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.IO;
using Knight;
using System.Collections.Generic;
using Knight.Win32;
using System.Linq;
using System.IO.Ports;

namespace Knight.Win32 {
  public static class PlatformSupportFunctions {
    /// <summary>
    /// Each call adds another subscription to every event, so calling it twice makes each hook run
    /// its handler twice.
    /// </summary>
    public static void Initialize() {
      SerialPortSupport.InitSerialPortSupport();
      SocketSupport.InitSocketSupport();
      PseudoFileStreamSupport.InitPseudoFileStreamSupport();
      DirectorySupport.InitDirectorySupport();
      FileSupport.InitFileSupport();
    }
  }
}

namespace Knight.Win32 {
  using BelneNo;

  /// <summary>
  /// The ComPort raising each event is the sender, and its PortReference field carries the
  /// SerialPort between the open, read, write and close handlers.
  /// </summary>
  public static class SerialPortSupport {
    public static void InitSerialPortSupport() {
      BelneNo.Interop.ComPort.OpenPort += OpenPort;
      BelneNo.Interop.ComPort.ClosePort += ClosePort;
      BelneNo.Interop.ComPort.RdByte += RdByte;
      BelneNo.Interop.ComPort.WrByte += WrByte;
      BelneNo.Interop.ComPort.GetPorts+= GetPorts;
    }

    public static void OpenPort(object sender, EventArgs e) {
      var comPort = (BelneNo.Interop.ComPort)sender;
      // Fixed settings of 38400 baud with 8 data bits, no parity and one stop bit; only the port
      // name, such as "COM3", comes from the ComPort.
      SerialPort portRef = new SerialPort(comPort.Name, 38400, Parity.None, 8, StopBits.One);
      // The reference is stored before Open, so if Open throws, the ComPort still holds the
      // unopened port.
      comPort.PortReference = portRef;
      portRef.RtsEnable = true;
      portRef.DtrEnable = true;
      // With 100 ms timeouts, ReadByte and Write throw TimeoutException when a byte cannot move in
      // time, and the exception propagates to whoever raised the event.
      portRef.WriteTimeout = 100;
      portRef.ReadTimeout = 100;
      portRef.Open();
    }

    public static void ClosePort(object sender, EventArgs e) {
      var comPort = (BelneNo.Interop.ComPort)sender;
      SerialPort portRef = (SerialPort)comPort.PortReference;
      portRef.Close();
    }

    public static void RdByte(object sender, EventArgs e) {
      var comPort = (BelneNo.Interop.ComPort)sender;
      SerialPort portRef = (SerialPort)comPort.PortReference;
      byte buf = 0;
      // The byte read is handed back through comPort.buf, which the caller reads after the event
      // returns.
      buf = (byte)portRef.ReadByte();
      comPort.buf = buf;
    }

    public static void WrByte(object sender, EventArgs e) {
      var comPort = (BelneNo.Interop.ComPort)sender;
      SerialPort portRef = (SerialPort)comPort.PortReference;
      // Exactly one byte per event is sent, taken from comPort.buf, which the caller fills before
      // raising.
      byte[] data = new byte[1] {comPort.buf};
      portRef.Write(data, 0, 1);
    }

    public static void GetPorts(object sender, EventArgs e) {
      // Here the sender is the result list rather than a ComPort, and the port names are appended
      // after any entries already in it.
      List<string> ret = (List<string>)sender;
      ret.AddRange(SerialPort.GetPortNames());
    }
  }

  /// <summary>
  /// The PCLSocket is the sender. SocketReference holds the System.Net socket, and for connected
  /// sockets InStream and OutStream point at one shared NetworkStream.
  /// </summary>
  public static class SocketSupport {
    public static void InitSocketSupport() {
      BelneNo.Interop.PCLSocket.OpenSocket += OpenSocket;
      BelneNo.Interop.PCLSocket.CloseSocket += CloseSocket;
      BelneNo.Interop.PCLSocket.DGramSend += DGramSend;
      BelneNo.Interop.PCLSocket.DGramRecv += DGramRecv;
      BelneNo.Interop.PCLSocket.GetInterfaceList += GetInterfaces;
      BelneNo.Interop.PCLSocket.BindSocket += BindSocket;
      BelneNo.Interop.PCLSocket.ListenOnSocket += ListenOnSocket;
      BelneNo.Interop.PCLSocket.AcceptConnection += AcceptConnection;
    }

    public static void OpenSocket(object sender, EventArgs e) {
      var socket = (BelneNo.Interop.PCLSocket)sender;

      // IPAddress.Parse accepts only literal addresses, so a host name throws FormatException
      // before any socket exists. An IPv6 address adds the IP6 flag, which stays on Options
      // afterwards.
      if(IPAddress.Parse(socket.Address).AddressFamily == AddressFamily.InterNetworkV6) {
        socket.Options |= BelneNo.Interop.PCLSocket.SocketOptions.IP6;
      }
      Socket sockRef = NewSocket(socket.Options);
      sockRef.Connect(socket.Address, (int)socket.Port);
      // A single NetworkStream serves both directions, so closing either stream closes the other.
      NetworkStream stream = new NetworkStream(sockRef);
      socket.SocketReference = sockRef;
      socket.InStream = stream;
      socket.OutStream = stream;
    }

    public static void CloseSocket(object sender, EventArgs e) {
      var socket = (BelneNo.Interop.PCLSocket)sender;
      Socket sockRef = (Socket)socket.SocketReference;
      // The null checks let sockets that never had streams be closed, and the streams are closed
      // before the socket. SocketReference itself is left in place.
      if (socket.InStream != null) socket.InStream.Close();
      if (socket.OutStream != null) socket.OutStream.Close();
      socket.InStream = null;
      socket.OutStream = null;
      sockRef.Close();
      socket.Bound = false;
    }

    public static void DGramSend(object sender, BelneNo.Interop.PCLSocket.DGramArgs e) {
      var socket = (BelneNo.Interop.PCLSocket)sender;
      System.Net.Sockets.Socket sockRef = (System.Net.Sockets.Socket)socket.SocketReference;
      // The whole e.buffer goes out as one datagram to the literal address and port in e.remote.
      System.Net.IPEndPoint remote = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(e.remote.address), e.remote.port);
      sockRef.SendTo(e.buffer, remote);
    }

    public static void DGramRecv(object sender, BelneNo.Interop.PCLSocket.DGramArgs e) {
      var socket = (BelneNo.Interop.PCLSocket)sender;
      System.Net.Sockets.Socket sockRef = (System.Net.Sockets.Socket)socket.SocketReference;
      // 65536 bytes covers the largest UDP payload. Only the received length is copied out, so a
      // 12-byte datagram yields an e.buffer of length 12.
      byte[] buf = new byte[65536];
      // Poll below takes microseconds, hence ReceiveTimeout * 1000: the 5000 ms set in NewSocket
      // becomes 5,000,000 µs.
      System.Net.EndPoint remote = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
      // Waits at most the receive timeout (Mono restarts a blocked ReceiveFrom's timeout whenever
      // the runtime signals the thread, so the timeout alone may never expire).
      if(!sockRef.Poll(sockRef.ReceiveTimeout * 1000, SelectMode.SelectRead))
        throw new SocketException((int)SocketError.TimedOut);
      // ReceiveFrom replaces the placeholder endpoint with the sender's, which is then returned as
      // address text and port.
      int len = sockRef.ReceiveFrom(buf, ref remote);
      List<byte> sbuf = new List<byte>();
      for(int i=0; i<len; i++) sbuf.Add(buf[i]);
      e.remote.address = ((System.Net.IPEndPoint)remote).Address.ToString();
      e.remote.port = ((System.Net.IPEndPoint)remote).Port;
      e.buffer = sbuf.ToArray();
    }

    /// <summary>
    /// The IP6 flag picks the address family, and the TCP flag picks a stream socket; without TCP
    /// the socket is UDP. Creation failures are rewrapped with the protocol named.
    /// </summary>
    private static System.Net.Sockets.Socket NewSocket(BelneNo.Interop.PCLSocket.SocketOptions opt) {
      System.Net.Sockets.Socket target;
      AddressFamily af = ((opt & BelneNo.Interop.PCLSocket.SocketOptions.IP6) == BelneNo.Interop.PCLSocket.SocketOptions.IP6)
                                   ? AddressFamily.InterNetworkV6
                                   : AddressFamily.InterNetwork;
      if((opt & BelneNo.Interop.PCLSocket.SocketOptions.TCP) == BelneNo.Interop.PCLSocket.SocketOptions.TCP) {
        try {
          target = new Socket(af, SocketType.Stream, ProtocolType.Tcp);
        } catch(Exception e) {
          throw new Exception("Failed to create new TCP socket.", e);
        }
      } else {
        try {
          target = new Socket(af, SocketType.Dgram, ProtocolType.Udp);
        } catch(Exception e) {
          throw new Exception("Failed to create new UDP socket.", e);
        }
      }
      // Turns off IPv6-only mode on IPv6 sockets, so an IPv6 socket can also carry IPv4-mapped
      // traffic; the option is applied before any option flags are checked.
      if(af == AddressFamily.InterNetworkV6)
        target.SetSocketOption(SocketOptionLevel.IPv6, SocketOptionName.IPv6Only, false);
      // The three ints follow the KeepAliveValues layout of enable flag, idle time and interval,
      // in that order. Their bytes are produced by the BelneNo.Interop helpers before IOControl
      // receives them.
      if((opt & BelneNo.Interop.PCLSocket.SocketOptions.KeepAlive) == BelneNo.Interop.PCLSocket.SocketOptions.KeepAlive) {
        target.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
        var vals = new int[] { 1, 500, 100 };
        var buf = new List<byte>();
        foreach(var v in vals) buf.AddRange(BelneNo.Interop.ToByteArray(BelneNo.Interop.ReverseByteOrder(v)));
        target.IOControl(IOControlCode.KeepAliveValues, buf.ToArray(), null);
      }
      if((opt & BelneNo.Interop.PCLSocket.SocketOptions.Broadcast) == BelneNo.Interop.PCLSocket.SocketOptions.Broadcast) {
        target.EnableBroadcast = true;
      }
      if((opt & BelneNo.Interop.PCLSocket.SocketOptions.DontRoute) == BelneNo.Interop.PCLSocket.SocketOptions.DontRoute) {
        target.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, true);
      }
      // These buffer and timeout values apply to every socket made here, whatever flags are set,
      // and DGramRecv's Poll wait depends on the ReceiveTimeout.
      target.ReceiveBufferSize = 65536;
      target.ReceiveTimeout = 5000;
      target.SendTimeout = 5000;
      return target;
    }

    /// <summary>
    /// The endpoint is the local address to bind. A socket is created only if none exists, so the
    /// IP6 flag must be settled first, as it is just above.
    /// </summary>
    public static void BindSocket(object sender, BelneNo.Interop.PCLSocket.DGramArgs e) {
      System.Net.IPEndPoint remote = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(e.remote.address), e.remote.port);
      var sock = (BelneNo.Interop.PCLSocket)sender;
      if(remote.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
        sock.Options |= BelneNo.Interop.PCLSocket.SocketOptions.IP6;
      if(sock.SocketReference == null)
        sock.SocketReference = NewSocket(sock.Options);
      var socket = (System.Net.Sockets.Socket)sock.SocketReference;
      try {
        // This property can only be changed before Bind, so it is set immediately ahead of it.
        socket.ExclusiveAddressUse = false;
        socket.Bind(remote);
        // Bound records the outcome, and a failure clears it and rethrows wrapped in a new
        // exception.
        sock.Bound = true;
      } catch(Exception be) {
        sock.Bound = false;
        throw new Exception("Failed to bind port.", be);
      }
    }

    public static void GetInterfaces(object sender, EventArgs e) {
      // A null list means there is nothing to fill, so the handler returns without querying
      // interfaces.
      if(sender == null) return;
      NetworkInterface[] ifaces = NetworkInterface.GetAllNetworkInterfaces();
      var socketIFaces = (List<BelneNo.Interop.PCLSocket.InterfaceListItem>)sender;
      for(int i=0; i<ifaces.Length; i++) {
        var item = new BelneNo.Interop.PCLSocket.InterfaceListItem();
        socketIFaces.Add(item);
        item.Name = ifaces[i].Name;
        item.MacAddress = ifaces[i].GetPhysicalAddress().GetAddressBytes();
        item.Id = ifaces[i].Id;
        var addrs = new List<BelneNo.Interop.IPAddress>();
        var unicasts = ifaces[i].GetIPProperties().UnicastAddresses;
        for(int a=0; a<unicasts.Count; a++) {
          if(unicasts[a].Address != null) {
            BelneNo.Interop.IPAddress p;
            // Each address is round-tripped through its text form, and any that BelneNo's parser
            // rejects are dropped, so UnicastAddresses can be shorter than the system's list.
            if(BelneNo.Interop.IPAddress.TryParse(unicasts[a].Address.ToString(), out p)) {
              addrs.Add(p);
            }
          }
        }
        item.UnicastAddresses = addrs.ToArray();
      }
    }

    /// <summary>
    /// Listen needs the server socket to be bound already, normally through BindSocket; MaxQueueLen
    /// becomes the backlog.
    /// </summary>
    public static void ListenOnSocket(object sender, BelneNo.Interop.PCLSocket.ListenArgs e) {
      var sock = (System.Net.Sockets.Socket)e.ServerSocket.SocketReference;
      sock.Listen(e.MaxQueueLen);
    }

    /// <summary>
    /// Accept blocks until a client connects. The new PCLSocket gets streams only when the server
    /// has the TCP flag, and the server's Options are not copied to it.
    /// </summary>
    public static void AcceptConnection(object sender, BelneNo.Interop.PCLSocket.AcceptArgs e) {
      var sock = (System.Net.Sockets.Socket)e.ServerSocket.SocketReference;
      var client = new BelneNo.Interop.PCLSocket();
      client.SocketReference = sock.Accept();
      if((e.ServerSocket.Options & BelneNo.Interop.PCLSocket.SocketOptions.TCP) != 0) {
        var stream = new System.Net.Sockets.NetworkStream((System.Net.Sockets.Socket)client.SocketReference);
        client.InStream = stream;
        client.OutStream = stream;
      }
      e.NewSocket = client;
    }
  }

  public static class PseudoFileStreamSupport {
    public static void InitPseudoFileStreamSupport() {
      BelneNo.Interop.PseudoFileStream.GetFileStream += GetFileStream;
    }

    public static void GetFileStream(object sender, BelneNo.Interop.FileOpenArgs args) {
      var psuedoFs = (BelneNo.Interop.PseudoFileStream)sender;
      // The path is used exactly as given, without the environment-variable expansion the
      // directory handlers apply.
      psuedoFs.fs = new System.IO.FileStream(args.Path, args.Mode, args.Access);
    }
  }

  public static class DirectorySupport {
    public static void InitDirectorySupport() {
      BelneNo.Interop.Directory.GetCurDir += GetCurrentDirectory;
      BelneNo.Interop.Directory.DirExists += Exists;
      BelneNo.Interop.Directory.Create += Create;
    }
    
    public static void GetCurrentDirectory(object sender, BelneNo.Interop.DirArgs args) {
      args.Directory = System.IO.Directory.GetCurrentDirectory();
    }

    public static void Exists(object sender, BelneNo.Interop.DirExistsArgs args) {
      // Environment variables are expanded first, so "%TEMP%\logs" is checked as the real temp
      // path.
      args.Exists = System.IO.Directory.Exists(Environment.ExpandEnvironmentVariables(args.Directory));
    }

    public static void Create(object sender, BelneNo.Interop.DirArgs args) {
      // CreateDirectory also makes any missing parents and does nothing if the directory already
      // exists.
      System.IO.Directory.CreateDirectory(Environment.ExpandEnvironmentVariables(args.Directory));
    }
  }

  public static class FileSupport {
    public static void InitFileSupport() {
      BelneNo.Interop.File.FileExists += Exists;
      BelneNo.Interop.File.FileDelete += Delete;
      BelneNo.Interop.File.FileCopy += Copy;
    }

    public static void Exists(object sender, BelneNo.Interop.FileExistsArgs args) {
      // Unlike Copy, Exists and Delete use the path without expanding environment variables.
      args.Exists = System.IO.File.Exists(args.Path);
    }

    public static void Delete(object sender, BelneNo.Interop.FileArgs args) {
      System.IO.File.Delete(args.Path);
    }

    public static void Copy(object sender, BelneNo.Interop.FileCopyArgs args) {
      // Both paths are expanded, and when Overwrite is false an existing destination makes
      // File.Copy throw IOException.
      System.IO.File.Copy(Environment.ExpandEnvironmentVariables(args.SourceFile), Environment.ExpandEnvironmentVariables(args.DestinationFile), args.Overwrite);
    }
  }
}
