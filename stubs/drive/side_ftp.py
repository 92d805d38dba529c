# The drive's FTP server: Debian's pyftpdlib on 127.0.0.1:21, rooted at the drive folder, with the
# logins that the project's programs use (one user may have more than one password).
import threading
from pyftpdlib.authorizers import AuthenticationFailed, DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import ThreadedFTPServer

USERS = [
    ("root", "<password>"),             # obvotor (026), the editor's download tools
    ("root", "<ftp-password>"),         # the editor's Set Drive IP / Set Drive Name
    ("oem", "PASSWORD_PLACEHOLDER"),    # BelteRel's S&M upload profile
    ("test", "test"),                   # the tests' own login
]

class Logins(DummyAuthorizer):
    def validate_authentication(self, username, password, handler):
        if (username, password) not in USERS:
            raise AuthenticationFailed("Authentication failed.")

def start(root):
    auth = Logins()
    for user in set(u for u, _ in USERS):
        auth.add_user(user, "", root, perm="elradfmwMT")
    handler = FTPHandler
    handler.authorizer = auth
    handler.passive_ports = range(30000, 30200)
    server = ThreadedFTPServer(("127.0.0.1", 21), handler)
    threading.Thread(target=server.serve_forever, daemon=True).start()
