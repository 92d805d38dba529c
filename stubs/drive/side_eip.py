# The drive's EtherNet/IP target (127.0.0.1:44818, TCP and UDP): encapsulation sessions
# (RegisterSession, UnRegisterSession, NOP), ListIdentity (TCP and UDP), ListServices,
# ListInterfaces, and SendRRData carrying CIP requests, direct or inside an Unconnected Send (0x52):
# Logix Read Tag (0x4C) and Write Tag (0x4D) on symbolic paths (tags are made by their first write
# and keep the type and bytes written), and Get Attributes All on object 0x64 instance 1 (the drive's
# name as a short string). Everything is kept in memory for as long as the drive runs.
import itertools, socket, socketserver, struct, threading

NAME = b"Knight drive stand-in"
VENDOR, DEVICE_TYPE, PRODUCT, REVISION, SERIAL = 0xFFFF, 0x0002, 1, 0x0101, 0x00000001
TAGS = {}                      # path text -> (type code, data bytes)
LOCK = threading.Lock()
HANDLES = itertools.count(1)

def header(cmd, length, handle, status, context, options=0):
    return struct.pack("<HHII8sI", cmd, length, handle, status, context, options)

def identity_item():
    body = struct.pack("<H", 1) + struct.pack(">hHI8x", 2, 44818, 0x7F000001)
    body += struct.pack("<HHHHHI", VENDOR, DEVICE_TYPE, PRODUCT, REVISION, 0, SERIAL)
    body += bytes([len(NAME)]) + NAME + bytes([3])
    return struct.pack("<HHH", 1, 0x0C, len(body)) + body

def services_item():
    body = struct.pack("<HH", 1, 0x0120) + b"Communications\x00\x00"
    return struct.pack("<HHH", 1, 0x100, len(body)) + body

def path_text(path):
    # Symbolic (0x91) and element (0x28/0x29/0x2A) segments as "A.B[1][2]".
    text, i = "", 0
    while i < len(path):
        seg = path[i]
        if seg == 0x91:
            n = path[i + 1]
            text += ("." if text else "") + path[i + 2:i + 2 + n].decode("latin-1")
            i += 2 + n + (n & 1)
        elif seg == 0x28:
            text += "[%d]" % path[i + 1]; i += 2
        elif seg == 0x29:
            text += "[%d]" % struct.unpack("<H", path[i + 2:i + 4])[0]; i += 4
        elif seg == 0x2A:
            text += "[%d]" % struct.unpack("<I", path[i + 2:i + 6])[0]; i += 6
        else:
            return None
    return text

def cip(msg):
    # One CIP request -> its reply (service | 0x80, reserved, general status, extended size, data).
    service, words = msg[0], msg[1]
    path, data = msg[2:2 + 2 * words], msg[2 + 2 * words:]
    reply = lambda status, body=b"": bytes([service | 0x80, 0, status, 0]) + body
    if service == 0x52 and path == b"\x20\x06\x24\x01":      # Unconnected Send via the connection manager
        size = struct.unpack("<H", data[2:4])[0]
        return cip(data[4:4 + size])
    if service == 0x01 and path == b"\x20\x64\x24\x01":
        return reply(0, bytes([len(NAME)]) + NAME)
    name = path_text(path)
    if service == 0x4C and name:
        with LOCK:
            tag = TAGS.get(name)
        return reply(0, struct.pack("<H", tag[0]) + tag[1]) if tag else reply(0x04)
    if service == 0x4D and name and len(data) >= 4:
        type_code = struct.unpack("<H", data[:2])[0]
        with LOCK:
            TAGS[name] = (type_code, bytes(data[4:]))
        return reply(0)
    return reply(0x08)                                       # service not supported

def send_rr_data(data):
    # Interface handle, timeout, then the common packet format: null address + unconnected data item.
    count = struct.unpack("<H", data[6:8])[0]
    pos, request = 8, None
    for _ in range(count):
        type_id, length = struct.unpack("<HH", data[pos:pos + 4])
        if type_id == 0xB2:
            request = data[pos + 4:pos + 4 + length]
        pos += 4 + length
    if request is None:
        return None
    answer = cip(request)
    return data[:6] + struct.pack("<HHHHH", 2, 0, 0, 0xB2, len(answer)) + answer

class Session(socketserver.StreamRequestHandler):
    def handle(self):
        handle = 0
        while True:
            head = self.rfile.read(24)
            if head is None or len(head) < 24:
                return
            cmd, length, h, status, context, options = struct.unpack("<HHII8sI", head)
            data = self.rfile.read(length) if length else b""
            if cmd == 0x65:
                handle = next(HANDLES)
                self.wfile.write(header(cmd, len(data), handle, 0, context) + data)
            elif cmd == 0x66:
                return
            elif cmd == 0x00:
                continue
            elif cmd == 0x63:
                item = identity_item()
                self.wfile.write(header(cmd, len(item), h, 0, context) + item)
            elif cmd == 0x04:
                item = services_item()
                self.wfile.write(header(cmd, len(item), h, 0, context) + item)
            elif cmd == 0x64:
                self.wfile.write(header(cmd, 2, h, 0, context) + b"\x00\x00")
            elif cmd == 0x6F and h == handle and handle != 0:
                body = send_rr_data(data)
                if body is None:
                    self.wfile.write(header(cmd, 0, h, 0x03, context))
                else:
                    self.wfile.write(header(cmd, len(body), h, 0, context) + body)
            elif cmd == 0x6F:
                self.wfile.write(header(cmd, 0, h, 0x64, context))
            else:
                self.wfile.write(header(cmd, 0, h, 0x01, context))

class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

def serve_udp():
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    sock.bind(("127.0.0.1", 44818))
    while True:
        packet, sender = sock.recvfrom(65536)
        if len(packet) >= 24 and struct.unpack("<H", packet[:2])[0] == 0x63:
            context = packet[12:20]
            item = identity_item()
            sock.sendto(header(0x63, len(item), 0, 0, context) + item, sender)

def start(root):
    server = Server(("127.0.0.1", 44818), Session)
    threading.Thread(target=server.serve_forever, daemon=True).start()
    threading.Thread(target=serve_udp, daemon=True).start()
