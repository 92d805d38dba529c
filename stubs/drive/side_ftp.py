# The drive's FTP server: Debian's pyftpdlib on 127.0.0.1:21, rooted at the drive folder, with the
# logins that the project's programs use.
import threading
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import ThreadedFTPServer

USERS = [
    ("root", "<password>"),   # obvotor (026), the editor's tools
    ("test", "test"),         # the tests' own login
]

def start(root):
    auth = DummyAuthorizer()
    for user, password in USERS:
        auth.add_user(user, password, root, perm="elradfmwMT")
    handler = FTPHandler
    handler.authorizer = auth
    handler.passive_ports = range(30000, 30200)
    server = ThreadedFTPServer(("127.0.0.1", 21), handler)
    threading.Thread(target=server.serve_forever, daemon=True).start()
