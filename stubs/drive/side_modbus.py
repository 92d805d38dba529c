# The drive's Modbus TCP server (127.0.0.1:502): 65536 holding registers, kept in memory for as long
# as the drive runs. Read Holding Registers (3), Write Multiple Registers (16) and Read Device
# Identification (43 / MEI 14: objects 0-6, read codes 1, 2 and 4, as discovery asks); any other
# function gets exception 1 (illegal function), a range past the last register exception 2.
# Register 9000 takes the drive's commands and reads 0 again once one is carried out: 1 commits the
# registers (keeps a copy), 2 reverts them to the last commit.
import socketserver, struct, threading

REGISTERS = [0] * 65536
COMMAND, COMMIT, REVERT = 9000, 1, 2
SAVED = [0] * 65536
# VendorName, ProductCode, MajorMinorRevision, VendorUrl, ProductName, ModelName, UserApplicationName
IDENTITY = [b"Knight", b"KSD", b"1.0", b"", b"Knight Servo Drive", b"Knight Servo Ethernet", b"Knight drive stand-in"]
LOCK = threading.Lock()

def read_exact(f, n):
    data = f.read(n)
    return data if data is not None and len(data) == n else None

class Session(socketserver.StreamRequestHandler):
    def handle(self):
        while True:
            head = read_exact(self.rfile, 6)
            if head is None:
                return
            txid, proto, length = struct.unpack(">HHH", head)
            body = read_exact(self.rfile, length)
            if body is None or length < 2:
                return
            uid, fc, data = body[0], body[1], body[2:]
            reply = self.answer(fc, data)
            self.wfile.write(struct.pack(">HHHB", txid, proto, len(reply) + 1, uid) + reply)

    def answer(self, fc, data):
        if fc == 3 and len(data) >= 4:
            start, count = struct.unpack(">HH", data[:4])
            if count < 1 or count > 125 or start + count > 65536:
                return bytes([fc | 0x80, 2])
            with LOCK:
                values = REGISTERS[start:start + count]
            return bytes([fc, 2 * count]) + struct.pack(">%dH" % count, *values)
        if fc == 16 and len(data) >= 5:
            start, count, nbytes = struct.unpack(">HHB", data[:5])
            if count < 1 or nbytes != 2 * count or len(data) < 5 + nbytes:
                return bytes([fc | 0x80, 3])
            if start + count > 65536:
                return bytes([fc | 0x80, 2])
            with LOCK:
                REGISTERS[start:start + count] = struct.unpack(">%dH" % count, data[5:5 + nbytes])
                if start <= COMMAND < start + count:
                    if REGISTERS[COMMAND] == COMMIT:
                        SAVED[:] = REGISTERS
                    elif REGISTERS[COMMAND] == REVERT:
                        REGISTERS[:] = SAVED
                    REGISTERS[COMMAND] = 0
            return bytes([fc]) + struct.pack(">HH", start, count)
        if fc == 43 and len(data) >= 3 and data[0] == 0x0E and data[1] in (1, 2, 4):
            code, first = data[1], data[2]
            if first >= len(IDENTITY):
                return bytes([fc | 0x80, 2])
            ids = [first] if code == 4 else range(first, 3 if code == 1 else len(IDENTITY))
            objects = b"".join(bytes([i, len(IDENTITY[i])]) + IDENTITY[i] for i in ids)
            return bytes([fc, 0x0E, code, 0x82, 0, 0, len(ids)]) + objects
        return bytes([fc | 0x80, 1])

class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

def start(root):
    server = Server(("127.0.0.1", 502), Session)
    threading.Thread(target=server.serve_forever, daemon=True).start()
