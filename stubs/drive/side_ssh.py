# The drive's SSH side (127.0.0.1:22): Debian's python3-paramiko as a server, with the logins that the
# project's programs use. It runs the commands the backup tool sends on the drive folder: chown,
# chgrp and chmod really run, with the drive's paths ("/opt/...") taken under the drive folder;
# reboot appends a line to <root>/reboot.log. Any other command is "not found" (exit 127).
import os, shlex, socket, subprocess, threading, time
import paramiko

LOGINS = [
    ("root", "<password>"),   # SD3Agent (the backup tool, 027)
]

class Server(paramiko.ServerInterface):
    def __init__(self, root):
        self.root = root

    def get_allowed_auths(self, username):
        return "password"

    def check_auth_password(self, username, password):
        return paramiko.AUTH_SUCCESSFUL if (username, password) in LOGINS else paramiko.AUTH_FAILED

    def check_channel_request(self, kind, chanid):
        return paramiko.OPEN_SUCCEEDED if kind == "session" else paramiko.OPEN_FAILED_ADMINISTRATIVELY_PROHIBITED

    def check_channel_exec_request(self, channel, command):
        threading.Thread(target=run, args=(self.root, channel, command.decode("utf-8", "replace")), daemon=True).start()
        return True

def run(root, channel, command):
    time.sleep(0.02)  # lets the transport answer the exec request before the output goes out
    try:
        words = shlex.split(command)
    except ValueError as e:
        words, out, err, code = None, b"", ("sh: 1: %s\n" % e).encode(), 2
    if words and words[0] in ("chown", "chgrp", "chmod"):
        args = [os.path.join(root, w.lstrip("/")) if w.startswith("/") else w for w in words[1:]]
        p = subprocess.run([words[0]] + args, stdout=subprocess.PIPE, stderr=subprocess.PIPE)
        out, err, code = p.stdout, p.stderr.replace(root.encode(), b""), p.returncode
    elif words == ["reboot"]:
        with open(os.path.join(root, "reboot.log"), "a") as f:
            f.write(time.strftime("%Y-%m-%d %H:%M:%S") + " reboot\n")
        out, err, code = b"", b"", 0
    elif words is not None:
        out, err, code = b"", ("sh: 1: %s: not found\n" % (words[0] if words else "")).encode(), 127
    channel.sendall(out)
    channel.sendall_stderr(err)
    channel.send_exit_status(code)
    channel.close()

def session(root, sock, key):
    transport = paramiko.Transport(sock)
    transport.add_server_key(key)
    try:
        transport.start_server(server=Server(root))
    except (paramiko.SSHException, EOFError, OSError):
        transport.close()

def serve(root, listener, key):
    while True:
        sock, _ = listener.accept()
        threading.Thread(target=session, args=(root, sock, key), daemon=True).start()

def start(root):
    listener = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    listener.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    listener.bind(("127.0.0.1", 22))
    listener.listen(16)
    threading.Thread(target=serve, args=(root, listener, paramiko.RSAKey.generate(2048)), daemon=True).start()
