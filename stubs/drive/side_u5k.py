# The drive's U5K link as a serial device server would offer it: raw TCP on 127.0.0.1:4001, the drive
# being node 1 of the line. Frames (both ways): node, command (BelneNo.MpxCommand), data length,
# data, check (the byte that makes the frame sum to 0 mod 256). Frames for other nodes or with a bad
# check get no answer; an unknown command is refused (command | 0x80, one reason byte).
# Parameters (number -> value bytes, high first) live while the drive runs; a set goes to the edit
# copy, CommitChanges makes the edits active, CancelEdits drops them. Unset parameters read as 0.
import socketserver, threading

PORT, NODE = 4001, 1
NOOP, GET_SINGLE, SET_SINGLE, COMMIT, CANCEL = 0, 11, 12, 14, 15

params, edits, lock = {}, {}, threading.Lock()

def answer(command, data):
    with lock:
        if command == NOOP:
            return command, b""
        if command == GET_SINGLE and len(data) == 3:
            number, size = data[:2], data[2]
            value = params.get(number, b"")[-size:]
            return command, number + bytes(size - len(value)) + value
        if command == SET_SINGLE and len(data) >= 3:
            edits[data[:2]] = data[2:]
            return command, data[:2]
        if command == COMMIT:
            params.update(edits)
            edits.clear()
            return command, b""
        if command == CANCEL:
            edits.clear()
            return command, b""
    return command | 0x80, b"\x01"

def frame(node, command, data):
    body = bytes([node, command, len(data)]) + data
    return body + bytes([-sum(body) & 0xFF])

class Link(socketserver.BaseRequestHandler):
    def handle(self):
        buf = b""
        while True:
            chunk = self.request.recv(1024)
            if not chunk:
                return
            buf += chunk
            while len(buf) >= 4 and len(buf) >= 4 + buf[2]:
                request, buf = buf[:4 + buf[2]], buf[4 + buf[2]:]
                if request[0] != NODE or sum(request) & 0xFF:
                    continue
                self.request.sendall(frame(NODE, *answer(request[1], request[3:-1])))

class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

def start(root):
    server = Server(("127.0.0.1", PORT), Link)
    threading.Thread(target=server.serve_forever, daemon=True).start()
