# The drive's S7 server over ISO-on-TCP (127.0.0.1:102): TPKT + COTP connection, S7 setup
# communication, Read Var (4) / Write Var (5) of S7ANY items on any area and data block, and the
# userdata request Read SZL of the component identification (SZL 0x001C, as discovery asks). Memory is
# kept in memory per (area, block, byte address) for as long as the drive runs; unwritten bytes read 0.
import socketserver, struct, threading

MEMORY = {}
# SZL 0x001C records: name of the module (2), plant designation (3), module type name (7)
IDENTITY = {2: b"Knight drive stand-in", 3: b"Knight Servo S7", 7: b"Knight Servo Drive"}
LOCK = threading.Lock()

def read_exact(f, n):
    data = f.read(n)
    return data if data is not None and len(data) == n else None

def tpkt(payload):
    return struct.pack(">BBH", 3, 0, len(payload) + 4) + payload

def data_tpdu(s7):
    return tpkt(bytes([0x02, 0xF0, 0x80]) + s7)

def ack_data(ref, params, data):
    return bytes([0x32, 0x03, 0, 0]) + struct.pack(">HHH", ref, len(params), len(data)) + bytes([0, 0]) + params + data

def items(params, count):
    # Each S7ANY item: 12 0A 10 type length(2) db(2) area address(3, in bits).
    out = []
    for i in range(count):
        p = params[i * 12:(i + 1) * 12]
        if len(p) < 12 or p[0] != 0x12 or p[2] != 0x10:
            return None
        length, db = struct.unpack(">HH", p[4:8])
        out.append((p[3], length, db, p[8], int.from_bytes(p[9:12], "big")))
    return out

class Session(socketserver.StreamRequestHandler):
    def handle(self):
        while True:
            head = read_exact(self.rfile, 4)
            if head is None:
                return
            body = read_exact(self.rfile, struct.unpack(">H", head[2:4])[0] - 4)
            if body is None or len(body) < 2:
                return
            if body[1] == 0xE0:          # connection request: confirm, echoing its parameters
                src_ref = body[4:6]
                cc = bytes([0xD0]) + src_ref + b"\x00\x01\x00" + body[7:]
                self.wfile.write(tpkt(bytes([len(cc)]) + cc))
            elif body[1] == 0xF0:        # data: one S7 PDU
                reply = self.answer(body[body[0] + 1:])
                if reply is not None:
                    self.wfile.write(data_tpdu(reply))
            else:
                return

    def szl(self, pdu):
        ref, plen, dlen = struct.unpack(">HHH", pdu[4:10])
        params, data = pdu[10:10 + plen], pdu[10 + plen:10 + plen + dlen]
        if len(params) < 8 or params[5] != 0x44 or params[6] != 0x01 or len(data) < 8:
            return None
        szl_id, index = struct.unpack(">HH", data[4:8])
        reply = bytes([0, 1, 0x12, 8, 0x12, 0x84, 1, params[7], 0, 0, 0, 0])
        if szl_id != 0x1C:
            out = bytes([0x0A, 0, 0, 0])        # object does not exist
        else:
            records = [struct.pack(">H", i) + text.ljust(32, b"\0") for i, text in sorted(IDENTITY.items()) if index in (0, i)]
            body = struct.pack(">HHHH", szl_id, index, 34, len(records)) + b"".join(records)
            out = bytes([0xFF, 0x09]) + struct.pack(">H", len(body)) + body
        return bytes([0x32, 0x07, 0, 0]) + struct.pack(">HHH", ref, len(reply), len(out)) + reply + out

    def answer(self, pdu):
        if len(pdu) >= 10 and pdu[0] == 0x32 and pdu[1] == 0x07:
            return self.szl(pdu)
        if len(pdu) < 12 or pdu[0] != 0x32 or pdu[1] != 0x01:
            return None
        ref, plen, dlen = struct.unpack(">HHH", pdu[4:10])
        params, data = pdu[10:10 + plen], pdu[10 + plen:10 + plen + dlen]
        fc = params[0] if params else 0
        if fc == 0xF0:                   # setup communication: grant what was asked
            return ack_data(ref, params, b"")
        if fc not in (4, 5) or len(params) < 2:
            return bytes([0x32, 0x03, 0, 0]) + struct.pack(">HHH", ref, 0, 0) + bytes([0x81, 0x04])
        count = params[1]
        specs = items(params[2:], count)
        if specs is None:
            return bytes([0x32, 0x03, 0, 0]) + struct.pack(">HHH", ref, 0, 0) + bytes([0x85, 0x00])
        out = b""
        pos = 0
        for n, (ts, length, db, area, addr) in enumerate(specs):
            bit = ts == 0x01
            nbytes = 1 if bit else length
            base = addr >> 3
            if fc == 4:
                with LOCK:
                    if bit:
                        value = bytes([(MEMORY.get((area, db, base), 0) >> (addr & 7)) & 1])
                    else:
                        value = bytes(MEMORY.get((area, db, base + i), 0) for i in range(nbytes))
                item = bytes([0xFF, 0x03 if bit else 0x04]) + struct.pack(">H", 1 if bit else 8 * nbytes) + value
                if len(value) % 2 and n < count - 1:
                    item += b"\x00"
                out += item
            else:
                dts, dlen_ = data[pos + 1], struct.unpack(">H", data[pos + 2:pos + 4])[0]
                size = dlen_ if dts == 0x09 else (dlen_ + 7) // 8
                value = data[pos + 4:pos + 4 + size]
                pos += 4 + size + (size % 2 if n < count - 1 else 0)
                with LOCK:
                    if bit:
                        old = MEMORY.get((area, db, base), 0)
                        MEMORY[(area, db, base)] = (old & ~(1 << (addr & 7))) | ((value[0] & 1) << (addr & 7))
                    else:
                        for i, b in enumerate(value[:nbytes]):
                            MEMORY[(area, db, base + i)] = b
                out += b"\xFF"
        return ack_data(ref, bytes([fc, count]), out)

class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

def start(root):
    server = Server(("127.0.0.1", 102), Session)
    threading.Thread(target=server.serve_forever, daemon=True).start()
