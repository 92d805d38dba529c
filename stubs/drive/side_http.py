# The drive's web server (127.0.0.1:80): GET serves the files under the drive's web root
# <root>/opt/SIEBMEYER/www/htdocs; a multipart POST to /upload/<dir>/ stores its file part under
# <web root>/fs/flash/user/<dir>/, where GET /fs/flash/user/<dir>/<name> finds it again.
import os, re, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

class Web(BaseHTTPRequestHandler):
    def web_root(self):
        return os.path.join(self.server.root, "opt", "SIEBMEYER", "www", "htdocs")

    def do_GET(self):
        path = os.path.join(self.web_root(), self.path.split("?")[0].lstrip("/"))
        if not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            data = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        boundary = re.search(r"boundary=(\S+)", self.headers.get("Content-Type", ""))
        match = re.match(r"/upload/(.*)", self.path)
        if not boundary or not match:
            self.send_error(400)
            return
        for part in body.split(b"--" + boundary.group(1).encode()):
            head, _, content = part.partition(b"\r\n\r\n")
            name = re.search(rb'filename="([^"]+)"', head)
            if name:
                folder = os.path.join(self.web_root(), "fs", "flash", "user", match.group(1))
                os.makedirs(folder, exist_ok=True)
                with open(os.path.join(folder, os.path.basename(name.group(1).decode())), "wb") as f:
                    f.write(content[:-2] if content.endswith(b"\r\n") else content)
        self.send_response(200)
        self.send_header("Content-Length", "0")
        self.end_headers()

    def log_message(self, *args):
        pass

def start(root):
    server = ThreadingHTTPServer(("127.0.0.1", 80), Web)
    server.root = root
    threading.Thread(target=server.serve_forever, daemon=True).start()
