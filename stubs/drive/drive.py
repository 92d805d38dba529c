#!/usr/bin/python3
# Stand-in for the servo drive (a device): one program that serves, on 127.0.0.1, each side of the
# drive that the project's programs talk to. Each side is a module side_*.py beside this file with a
# start(root) function that starts its listener threads. The drive's files live under the folder given
# as the first argument (default ./drive-root), laid out as on the drive (/opt/..., /appdata).
# Prints "ready" once every side listens; runs until killed.
import glob, importlib, os, sys, threading

def main():
    root = os.path.abspath(sys.argv[1] if len(sys.argv) > 1 else "drive-root")
    os.makedirs(root, exist_ok=True)
    sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
    for path in sorted(glob.glob(os.path.join(os.path.dirname(os.path.abspath(__file__)), "side_*.py"))):
        importlib.import_module(os.path.basename(path)[:-3]).start(root)
    print("ready", flush=True)
    threading.Event().wait()

if __name__ == "__main__":
    main()
