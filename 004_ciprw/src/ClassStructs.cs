/*
 * Plain data holders for parsed protocol messages. Each response object carries a count plus a
 * list of items. Each item carries fixed-width fields, and some also carry a nested socket
 * address. The header and common-packet classes model message framing. No class does anything
 * beyond its constructor, so filling the fields is left to whatever code builds or parses packets.
 * The response and item constructors create their lists, nested addresses and names up front, so
 * callers can append or assign without null checks. The framing classes leave every field at its
 * default, so their lists start out null.
 */
using System;
using System.Collections.Generic;

namespace cip_rw {
    public class ListIdentityResponse {
        /// <summary>
        /// Stored separately from items, and nothing here keeps it equal to items.Count, so whoever
        /// fills the list must set this too.
        /// </summary>
        public ushort count;
        public List<CipIdentityItem> items;

        public ListIdentityResponse() {
            count = 0;
            items = new List<CipIdentityItem>();
        }
    }

    public class ListInterfaceResponse {
        public ushort count;
        public List<CipInterfaceItem> items;
        public ListInterfaceResponse() {
            count = 0;
            items = new List<CipInterfaceItem>();
        }
    }

    public class ListServiceResponse {
        public ushort count;
        public List<CipServiceItem> items;
        public ListServiceResponse() {
            count = 0;
            items = new List<CipServiceItem>();
        }
    }

    public class CipIdentityItem {
        public ushort typecode;
        public ushort length;
        public ushort protocol_version;
        /// <summary>
        /// Created by the constructor, so its fields can be written at once without allocating an
        /// address first.
        /// </summary>
        public CipSocketAddress socket;
        public ushort vendor_id;
        public ushort device_type;
        public ushort product_code;
        public ushort revision;
        public ushort status;
        public uint serial;
        public string name;
        public byte state;

        public CipIdentityItem() {
            typecode = 0;
            length = 0;
            protocol_version = 0;
            socket = new CipSocketAddress();
            vendor_id = 0;
            device_type = 0;
            product_code = 0;
            revision = 0;
            status = 0;
            serial = 0;
            // Starts as an empty string rather than null, so it can be read or compared before any
            // parse fills it.
            name = "";
            state = 0;
        }
    }

    public class CipInterfaceItem {
        public ushort typecode;
        public ushort length;
        public ushort protocol_version;
        public CipSocketAddress socket;
        public ushort vendor_id;
        public ushort device_type;
        public ushort product_code;
        public ushort revision;
        public ushort status;
        public uint serial;
        public List<byte> data;
        public byte state;

        public CipInterfaceItem() {
            typecode = 0;
            length = 0;
            protocol_version = 0;
            socket = new CipSocketAddress();
            vendor_id = 0;
            device_type = 0;
            product_code = 0;
            revision = 0;
            status = 0;
            serial = 0;
            // Begins as an empty list, so bytes can be added straight away.
            data = new List<byte>();
            state = 0;
        }
    }

    public class CipServiceItem {
        public ushort typecode;
        public ushort length;
        public ushort protocol_version;
        public ushort capability_flags;
        public string name;

        public CipServiceItem() {
            typecode = 0;
            length = 0;
            protocol_version = 0;
            capability_flags = 0;
            name = "";
        }
    }

    public class CipSocketAddress {
        public Int16 family;
        public ushort port;
        public uint address;
        /// <summary>
        /// Allocated by the field initializer, which runs before the constructor body, so every
        /// instance starts with eight zero bytes.
        /// </summary>
        public byte[] reserved = new byte[8];

        public CipSocketAddress() {
            family = 0;
            port = 0;
            address = 0;
        } 
    }
    
    //  Class tied to the header of a encapsulation packet
    public class PacketHeader {
        public ushort command;
        public ushort length;
        public uint handle;
        public uint status;
        public UInt64 context;
        public uint options;

        /// <summary>
        /// Empty body, so command, length, handle, status, context and options all keep the
        /// language default of zero.
        /// </summary>
        public PacketHeader() {

        }
    }

    //  Class tied to a common packet format
    public class CipCommonPacket {
        public ushort itemcount;
        /// <summary>
        /// The constructor creates neither this list nor data, so both are null until a caller
        /// assigns them.
        /// </summary>
        public List<CipCommonPacketItem> address;
        public List<CipCommonPacketItem> data;

        public CipCommonPacket() {

        }
    }

    //  Class tied to a common packet format item
    public class CipCommonPacketItem {
        /// <summary>
        /// Fields for several item kinds share this one class, grouped by the comments below;
        /// whichever ones an item does not use stay at their defaults.
        /// </summary>
        public ushort typecode;
        public ushort length;

        //  Connected Address Item (32 bits)
        public uint cid;
        
        //  ConnectedData Item
        public uint seq_num;
        
        //  Sockadd_info Items
        public Int16 socket_family;
        public ushort port;
        public uint address;
        
        //  Contains Encapsualted Message (Request/Response)
        public List<byte> data;

        /// <summary>
        /// Empty body, so data stays null and the numeric fields stay zero until assigned.
        /// </summary>
        public CipCommonPacketItem() {

        }
    }

}
