# The drive's web server (127.0.0.1:80): GET serves the files under the drive's web root
# <root>/opt/SIEBMEYER/www/htdocs; a multipart POST to /upload/<dir>/ stores its file part under
# <web root>/fs/flash/user/<dir>/, where GET /fs/flash/user/<dir>/<name> finds it again. The body is
# parsed as standard multipart/form-data: one without its opening boundary gets 400.
import os, re, threading
from email.parser import BytesParser
from email.policy import HTTP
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
        match = re.match(r"/upload/(.*)", self.path)
        form = BytesParser(policy=HTTP).parsebytes(b"Content-Type: " + self.headers.get("Content-Type", "").encode() + b"\r\n\r\n" + body)
        files = [part for part in form.iter_parts() if part.get_filename()] if form.get_content_type() == "multipart/form-data" else []
        if not match or not files:
            self.send_error(400)
            return
        for part in files:
            folder = os.path.join(self.web_root(), "fs", "flash", "user", match.group(1))
            os.makedirs(folder, exist_ok=True)
            with open(os.path.join(folder, os.path.basename(part.get_filename())), "wb") as f:
                f.write(part.get_payload(decode=True))
        self.send_response(200)
        self.send_header("Content-Length", "0")
        self.end_headers()

    def log_message(self, *args):
        pass

def start(root):
    server = ThreadingHTTPServer(("127.0.0.1", 80), Web)
    server.root = root
    threading.Thread(target=server.serve_forever, daemon=True).start()
