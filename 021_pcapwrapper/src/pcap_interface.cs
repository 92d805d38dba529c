using System;
using System.Runtime.InteropServices;

namespace pcap_wrapper
{
	#region Public Types

	/// <summary>
	/// Provides access to a pcap interface.
	/// </summary>
	public class pcap_interface 
	{
		#region Constants

		private const string NullHandleMessage = "PCap handle is uninitialized or already closed.";

		// # from winsock.h 
		public const ushort AF_UNSPEC      = 0;           /* unspecified */
		public const ushort AF_INET        = 2;           /* internetwork: UDP, TCP, etc. */
		public const ushort AF_IPX         = 6;           /* Novell IPX */
		public const ushort AF_APPLETALK   = 16;          /* AppleTalk */
		public const ushort AF_NETBIOS     = 17;          /* NetBios-style addresses */
		public const ushort AF_INET6       = 23;          /* Internetwork Version 6 */
		public const ushort AF_IRDA        = 26;          /* Infared Data Association */
		public const ushort AF_BTH         = 32;          /* Bluetooth Address */

		#endregion

		#region Structures	

		// A single BPF instruction
		private struct bpf_insn 
		{
			public ushort code;
			public byte jt;
			public byte jf;
			public int k;
		}

		// The BPF program structure
		private struct bpf_program 
		{
			public uint bf_len;
			public unsafe bpf_insn* bf_insns;
		}

		/// <summary>
		/// Field order and types must match the native layout, because these structs are read
		/// through pointers.
		/// </summary>
		private struct pcap_addr 
		{
			public unsafe pcap_addr* next;  /* next interface in the chain */
			public unsafe sockaddr* addr;   /* address of the interface */
			public unsafe sockaddr* netmask;        /* netmask for that address */
			public unsafe sockaddr* broadaddr;      /* broadcast addr for that address */
			public unsafe sockaddr* dstaddr;        /* P2P destination address for that address */
		}

		private struct pcap_if 
		{
			public unsafe pcap_if* next;        /* pointer to interface struct in link list - see pcap.h */
			public unsafe byte* name;           /* device move e.g. "Intel(R) PRO/1000 Mobile Connection" */
			public unsafe byte* description;    /* short description of the device */
			public unsafe pcap_addr* addresses; /* interface addresses */
			public uint flags;                  /* device flags */
		}

		// A public structure for representing a capture file header
		public struct pcap_file_header 
		{
			public uint magic;          /* pcap magic number */
			public ushort version_major;/* version maor number */
			public ushort version_minor;/* version minor number */
			public int thiszone;        /* timezone */
			public uint sigfigs;        /* accuracy of timestamps */
			public uint snaplen;        /* snapshot length */
			public uint linktype;       /* network type from tcpdump.org */
		}

		// The struct that pcap_stats returns
		public struct pcap_stat 
		{
			public uint ps_recv;    /* number of packets received */
			public uint ps_drop;    /* number of packets dropped by network driver */
			public uint ps_ifdrop;  /* number of packets dropped by interface */
			public uint bs_capt;    /* number of packets captured by bpf */
		}

		// A public structure for representing a packet header
		public struct pcap_pkthdr 
		{
			public timeval  ts;	/* time stamp */
			public uint caplen; /* length packet captured by pcap */
			public uint len;    /* original length of the packet */
		}

		// C# representation of a Winsock sockaddr structure. 
		private struct sockaddr { 
			public ushort sa_family;            // Address family
			/// <summary>
			/// Two bytes of family plus 14 data bytes gives a 16-byte struct.
			/// </summary>
			public unsafe fixed byte sa_data[14];	// Up to 14 bytes of direct address.
		};
		
		// Structure that contains address
		public struct socket_address 
		{
			public ushort family;
			public byte[] data;
		}

		// Structure contains a particular address for a pc interface
		public struct pc_addr 
		{
			public socket_address address;      /* address */
			public socket_address netmask;      /* netmask for that address */
			public socket_address broadcast;    /* broadcast addr for that address */
			public socket_address destination;  /* P2P destination address for that address */
		}

		// Structure which contains the name and a description
		public struct pc_iface 
		{
			public string name;                 /* name to hand to "pcap_open_live()" i.e. \Device\NPF_xxx */
			public string description;          /* textual description of interface, or NULL */
			public pc_addr[] addresses;         /* address in byte array[] */
		}

		public struct timeval
		{
			public int tv_sec;          /* seconds */
			public int tv_usec;         /* microseconds */
		}

		#endregion

		#region DLL Imports

		[DllImport("wpcap.dll", ExactSpelling=true)]
		private static extern unsafe IntPtr pcap_open_live(byte* device, int snaplen, int promisc, int to_ms, byte* ebuf);

		[DllImport("wpcap.dll", ExactSpelling=true)]
		private static extern unsafe int pcap_sendpacket(IntPtr p, byte* buf, int size);

		[DllImport("wpcap.dll", ExactSpelling=true)]
		private static extern void pcap_close(IntPtr p);

		[DllImport("wpcap.dll", ExactSpelling=true)]
		private static extern unsafe char* pcap_lookupdev(byte* errbuf);

		[DllImport("wpcap.dll", ExactSpelling=true)]
		private static extern unsafe int pcap_findalldevs(pcap_if* *alldevsp, byte *errbuf);

		[DllImport("wpcap.dll", ExactSpelling=true)]
		private static extern unsafe byte* pcap_next(IntPtr p, void *h);

		[DllImport("wpcap.dll", ExactSpelling=true)]
		private static extern unsafe void pcap_freealldevs(pcap_if *alldevsp);

		[DllImport("wpcap.dll", ExactSpelling=true)]
		private static extern unsafe int pcap_compile(IntPtr p, bpf_program* fp, byte* str, int optimize, uint netmask);
		
		[DllImport("wpcap.dll", ExactSpelling=true)]
		private static extern unsafe int pcap_setfilter(IntPtr p, bpf_program* fp);
		
		[DllImport("wpcap.dll", ExactSpelling=true)]
		private static extern unsafe void pcap_freecode(bpf_program *fp);

		#endregion
		
		#region Member Variables

		// Stores handle to opened pcap object
		private System.IntPtr pc_handle = System.IntPtr.Zero;	
		private byte[] errbuf;
		private bpf_program prg;
		public string LastError = "";
		#endregion

		#region Constructors

		public pcap_interface() 
		{
			// Shared by every call that reports errors, so each call overwrites the previous text.
			errbuf = new byte[65536];
		}

		#endregion
		
		#region Methods
		
		// Open the interface - will require administrative privileges
		public void OpenInterface(string iface) 
		{
			// Uses a 5000 ms read timeout by default.
			OpenInterface(iface, 5000);
		}
	
		public unsafe void OpenInterface(string iface, int timeout)
		{
			// ASCII encoding replaces any non-ASCII character with '?'.
			byte[] ifarr = System.Text.Encoding.ASCII.GetBytes(iface);
			// Returns error on null termination, so we add it to the array
			System.Array.Resize<byte>(ref ifarr, ifarr.Length + 1);
			// Native calls take a zero-terminated C string, so one zero byte is appended. For
			// example, "eth0" becomes five bytes, the last being 0.
			ifarr[ifarr.GetUpperBound(0)] = 0;
			fixed (byte* p_errbuf = errbuf, p_iface = ifarr) 
			{
				// Snaplen 65536 keeps up to 64 KiB of each packet, 1 turns on promiscuous mode,
				// and timeout is the read timeout in milliseconds. A failed open leaves pc_handle
				// at Zero, so later calls throw.
				pc_handle = pcap_open_live(p_iface, 65536, 1, timeout, p_errbuf);
				// The whole buffer is decoded, not just up to the first zero byte.
				LastError = System.Text.Encoding.ASCII.GetString(errbuf);
			}
		}
		
		// Close the interface
		public void CloseInterface()
		{
			if (pc_handle == System.IntPtr.Zero) throw new System.InvalidOperationException(NullHandleMessage);
			pcap_close(pc_handle);
			// Resetting to Zero makes later calls throw and stops the finalizer from closing the
			// handle a second time.
			pc_handle = System.IntPtr.Zero;
		}

		// Sets a filter on the interface
		public unsafe void SetFilter(string s)
		{
			if (pc_handle == System.IntPtr.Zero) throw new System.InvalidOperationException(NullHandleMessage);
			if (s == null) throw new ArgumentNullException("s", "SetFilter received null parameter.");
			byte[] sarr = System.Text.Encoding.ASCII.GetBytes(s.ToCharArray());
			// Returns error on null termination, so we add it to the array
			System.Array.Resize<byte>(ref sarr, sarr.Length + 1);
			sarr[sarr.GetUpperBound(0)] = 0;

			fixed (byte* p_s = sarr) 
			{
				fixed (bpf_program* p = &prg) 
				{
					// Optimize 0 and netmask 0 are passed as they stand.
					int err = pcap_compile(pc_handle, p, p_s, 0, 0);
					if (err != 0) throw new System.InvalidOperationException("Filter expression could not be compiled.");
					err = pcap_setfilter(pc_handle, p);
					// The filter is installed before the compiled code is freed. prg is a field,
					// so it is pinned while native code writes into it.
					pcap_freecode(p);
					if (err != 0) throw new System.InvalidOperationException("Filter could not be set on the interface.");
				}
			}
		}

		// Send a packet on the interface
		public unsafe int SendPacket(byte[] packet) 
		{
			if (pc_handle == System.IntPtr.Zero) throw new System.InvalidOperationException(NullHandleMessage);
			if (packet == null) throw new ArgumentNullException("packet", "SendPacket received null parameter.");
			int retval;
			// Pinning keeps the array from moving while native code reads it.
			fixed (byte* p_p = packet) 
			{
				// Returns pcap_sendpacket's status as is: 0 on success, -1 on failure.
				retval = pcap_sendpacket(pc_handle, p_p, packet.Length);
			}
			return retval;
		}

		// Receive a packet on the interface
		public unsafe byte[] ReceivePacket()
		{
			if (pc_handle == System.IntPtr.Zero) throw new System.InvalidOperationException(NullHandleMessage);
			// create a new pkthdr
			pcap_pkthdr temp;
			
			// receive a packet, which just returns a poitner
			byte* pointer = pcap_next(pc_handle, &temp);
			
			// handle null case
			if (temp.caplen == 0) return null;
			// convert the pointer to an array of bytes
			byte[] retval = new byte[temp.caplen];
			// Copies caplen bytes, not len: len is the packet's size on the wire, while caplen
			// counts only the bytes captured, at most the 65536 snaplen given at open. The copy is
			// needed because the buffer pcap_next points at belongs to the driver and is reused on
			// the next read.
			for (int i = 0; i < temp.caplen; i++) 
			{
				retval[i] = pointer[i];
			}
			return retval;
		}

		private void Dbg(string s) 
		{
			System.Console.WriteLine("Dbg: " + s);
		}
		
		#endregion

		#region Destructor

		~pcap_interface() 
		{
			// Closes only a handle that is still open, so CloseInterface never throws from here.
			if (pc_handle != System.IntPtr.Zero) CloseInterface();
		}

		#endregion
	}
	#endregion
}
