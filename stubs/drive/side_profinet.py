# The drive's PROFINET IO device side (127.0.0.1, UDP 34964): connectionless DCE/RPC (80-byte header,
# little-endian) carrying PNIO CM calls (NDR args, then big-endian blocks). Answers Connect (AR, IOCR
# and AlarmCR blocks), Control (PrmEnd -> Done), Read and Write of records (kept per slot, subslot and
# index while the drive runs) and Release, for an AR it knows; anything else gets a PNIO error status.
import socket, struct, threading

PORT = 34964
OP_CONNECT, OP_RELEASE, OP_READ, OP_WRITE, OP_CONTROL = 0, 1, 2, 3, 4
# PNIO status bytes (ErrorCode, ErrorDecode, ErrorCode1, ErrorCode2) per call.
ERR_CONNECT, ERR_RELEASE, ERR_CONTROL, ERR_READ, ERR_WRITE = 0xDB, 0xDC, 0xDD, 0xDE, 0xDF

def block(btype, body):
    return struct.pack(">HHBB", btype, len(body) + 2, 1, 0) + body

def blocks_of(args):
    pos = 0
    while pos + 6 <= len(args):
        btype, blen = struct.unpack_from(">HH", args, pos)
        yield btype, args[pos + 6:pos + 4 + blen], pos + 4 + blen
        pos += 4 + blen

class Device:
    def __init__(self):
        self.ars = {}       # AR UUID (raw 16 bytes) -> session key
        self.records = {}   # (slot, subslot, index) -> bytes

    def connect(self, args):
        out = b""
        ar = None
        for btype, body, _ in blocks_of(args):
            if btype == 0x0101:    # ARBlockReq
                artype, uuid, session = struct.unpack_from(">H16sH", body, 0)
                ar = (uuid, session)
                out += block(0x8101, struct.pack(">H16sH6sH", artype, uuid, session, b"\x02\x00\x00\x00\x00\x01", 0x8892))
            elif btype == 0x0102:  # IOCRBlockReq
                crtype, ref = struct.unpack_from(">HH", body, 0)
                frame = struct.unpack_from(">H", body, 12)[0]
                out += block(0x8102, struct.pack(">HHH", crtype, ref, frame))
            elif btype == 0x0103:  # AlarmCRBlockReq
                crtype, = struct.unpack_from(">H", body, 0)
                ref, maxlen = struct.unpack_from(">HH", body, 12)
                out += block(0x8103, struct.pack(">HHH", crtype, ref, maxlen))
        if ar is None:
            return (ERR_CONNECT, 0x81, 0x01, 0x00), b""
        self.ars[ar[0]] = ar[1]
        return (0, 0, 0, 0), out

    def control(self, args, release):
        for btype, body, _ in blocks_of(args):
            if btype in (0x0110, 0x0114):
                uuid, session, _, command, props = struct.unpack_from(">16sHHHH", body, 2)
                if uuid in self.ars and self.ars[uuid] == session:
                    if release:
                        del self.ars[uuid]
                    return (0, 0, 0, 0), block(btype | 0x8000, struct.pack(">H16sHHHH", 0, uuid, session, 0, 0x0008, props))
        return ((ERR_RELEASE if release else ERR_CONTROL), 0x81, 0x14, 0x00), b""

    def record(self, args, write):
        for btype, body, end in blocks_of(args):
            if btype in (0x0008, 0x0009):
                seq, uuid, api, slot, subslot, index, length = struct.unpack_from(">H16sIHH2xHI", body, 0)
                if uuid not in self.ars:
                    return ((ERR_WRITE if write else ERR_READ), 0x80, 0xB0, 0x07), b""
                key = (slot, subslot, index)
                if write:
                    self.records[key] = args[end:end + length]
                    head = struct.pack(">H16sIHH2xHIHH4s16x", seq, uuid, api, slot, subslot, index, length, 0, 0, b"\0\0\0\0")
                    return (0, 0, 0, 0), block(0x8008, head)
                if key not in self.records:
                    return (ERR_READ, 0x80, 0xB0, 0x0A), b""    # invalid index
                data = self.records[key]
                head = struct.pack(">H16sIHH2xHIHH20x", seq, uuid, api, slot, subslot, index, len(data), 0, 0)
                return (0, 0, 0, 0), block(0x8009, head) + data
        return ((ERR_WRITE if write else ERR_READ), 0x80, 0xB0, 0x00), b""

    def handle(self, packet):
        if len(packet) < 100 or packet[1] != 0:   # requests only
            return None
        le = "<" if packet[4] & 0x10 else ">"
        seq, opnum = struct.unpack_from(le + "IH", packet, 64)
        args = packet[100:100 + struct.unpack_from(le + "I", packet, 84)[0]]
        if opnum == OP_CONNECT:
            status, out = self.connect(args)
        elif opnum in (OP_CONTROL, OP_RELEASE):
            status, out = self.control(args, opnum == OP_RELEASE)
        elif opnum in (OP_READ, OP_WRITE):
            status, out = self.record(args, opnum == OP_WRITE)
        else:
            status, out = (0xDB, 0x81, 0x3C, 0x00), b""
        body = bytes(status) + struct.pack(le + "IIII", len(out), len(out), 0, len(out)) + out
        header = bytearray(packet[:80])
        header[1] = 2            # Response
        header[2] = 0x0A         # LastFragment, NoFack
        struct.pack_into(le + "H", header, 74, len(body))
        return bytes(header) + body

def serve(sock, device):
    while True:
        packet, peer = sock.recvfrom(65536)
        try:
            reply = device.handle(packet)
        except (struct.error, IndexError):
            reply = None
        if reply:
            sock.sendto(reply, peer)

def start(root):
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.bind(("127.0.0.1", PORT))
    threading.Thread(target=serve, args=(sock, Device()), daemon=True).start()
