# The drive's telnet port (127.0.0.1:23): takes a login (user and password lines) and then shell
# lines, each appended to <root>/telnet.log; "exit" ends the session.
import os, socketserver, threading

class Session(socketserver.StreamRequestHandler):
    def handle(self):
        log = os.path.join(self.server.root, "telnet.log")
        for line in self.rfile:
            text = line.decode("utf-8", "replace").rstrip("\r\n")
            with open(log, "a") as f:
                f.write(text + "\n")
            if text == "exit":
                break

class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

def start(root):
    server = Server(("127.0.0.1", 23), Session)
    server.root = root
    threading.Thread(target=server.serve_forever, daemon=True).start()
