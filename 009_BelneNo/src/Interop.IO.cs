using System;
using System.Collections.Generic;
using System.IO;

namespace BelneNo
{
    public static partial class Interop
    {
        public enum FileMode { open_existing, create_always }

        public enum FileAccess { read, write }

        public class FileOpenArgs : EventArgs
        {
            public string Path;
            public System.IO.FileMode Mode;
            public System.IO.FileAccess Access;
        }

        public class DirArgs : EventArgs
        {
            public string Directory;
        }

        public class DirExistsArgs : EventArgs
        {
            public string Directory;
            public bool Exists;
        }

        public class FileArgs : EventArgs
        {
            public string Path;
        }

        public class FileExistsArgs : EventArgs
        {
            public string Path;
            public bool Exists;
        }

        public class FileCopyArgs : EventArgs
        {
            public string SourceFile;
            public string DestinationFile;
            public bool Overwrite;
        }

        /// <summary>
        /// A serial port whose work is done by the platform layer through the static events; one
        /// byte at a time goes through buf.
        /// </summary>
        public class ComPort
        {
            private static EventHandler _OpenPort;
            public static event EventHandler OpenPort { add { Hook(ref _OpenPort, value); } remove { _OpenPort -= value; } }
            private static EventHandler _ClosePort;
            public static event EventHandler ClosePort { add { Hook(ref _ClosePort, value); } remove { _ClosePort -= value; } }
            private static EventHandler _RdByte;
            public static event EventHandler RdByte { add { Hook(ref _RdByte, value); } remove { _RdByte -= value; } }
            private static EventHandler _WrByte;
            public static event EventHandler WrByte { add { Hook(ref _WrByte, value); } remove { _WrByte -= value; } }
            private static EventHandler _GetPorts;
            /// <summary>Sender is the caller's List&lt;string&gt;, which the handler fills.</summary>
            public static event EventHandler GetPorts { add { Hook(ref _GetPorts, value); } remove { _GetPorts -= value; } }

            public string Name;
            public object PortReference;
            public byte buf;

            public ComPort(string name)
            {
                Name = name;
            }

            public static List<string> GetPortNames()
            {
                var ports = new List<string>();
                _GetPorts?.Invoke(ports, EventArgs.Empty);
                return ports;
            }

            public void Open()
            {
                _OpenPort?.Invoke(this, EventArgs.Empty);
            }

            public void Close()
            {
                _ClosePort?.Invoke(this, EventArgs.Empty);
            }

            public byte ReadByte()
            {
                _RdByte?.Invoke(this, EventArgs.Empty);
                return buf;
            }

            public void WriteByte(byte b)
            {
                buf = b;
                _WrByte?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A Stream over the one the platform layer opens for the path.
        /// </summary>
        public class PseudoFileStream : Stream
        {
            private static EventHandler<FileOpenArgs> _GetFileStream;
            public static event EventHandler<FileOpenArgs> GetFileStream { add { Hook(ref _GetFileStream, value); } remove { _GetFileStream -= value; } }

            public Stream fs;

            public PseudoFileStream(string path, FileMode mode, FileAccess access)
            {
                var args = new FileOpenArgs
                {
                    Path = path,
                    Mode = (mode == FileMode.create_always) ? System.IO.FileMode.Create : System.IO.FileMode.Open,
                    Access = (access == FileAccess.write) ? System.IO.FileAccess.Write : System.IO.FileAccess.Read,
                };
                _GetFileStream?.Invoke(this, args);
                if (fs == null) throw new IOException("No file stream for " + path);
            }

            public override bool CanRead { get { return fs.CanRead; } }
            public override bool CanSeek { get { return fs.CanSeek; } }
            public override bool CanWrite { get { return fs.CanWrite; } }
            public override long Length { get { return fs.Length; } }
            public override long Position { get { return fs.Position; } set { fs.Position = value; } }
            public override void Flush() { fs.Flush(); }
            public override int Read(byte[] buffer, int offset, int count) { return fs.Read(buffer, offset, count); }
            public override long Seek(long offset, SeekOrigin origin) { return fs.Seek(offset, origin); }
            public override void SetLength(long value) { fs.SetLength(value); }
            public override void Write(byte[] buffer, int offset, int count) { fs.Write(buffer, offset, count); }

            protected override void Dispose(bool disposing)
            {
                if (disposing && fs != null) fs.Dispose();
                base.Dispose(disposing);
            }
        }

        public static class Directory
        {
            private static EventHandler<DirArgs> _GetCurDir;
            public static event EventHandler<DirArgs> GetCurDir { add { Hook(ref _GetCurDir, value); } remove { _GetCurDir -= value; } }
            private static EventHandler<DirExistsArgs> _DirExists;
            public static event EventHandler<DirExistsArgs> DirExists { add { Hook(ref _DirExists, value); } remove { _DirExists -= value; } }
            private static EventHandler<DirArgs> _Create;
            public static event EventHandler<DirArgs> Create { add { Hook(ref _Create, value); } remove { _Create -= value; } }

            public static bool Exists(string path)
            {
                var args = new DirExistsArgs { Directory = path };
                _DirExists?.Invoke(null, args);
                return args.Exists;
            }

            public static void CreateDirectory(string path)
            {
                _Create?.Invoke(null, new DirArgs { Directory = path });
            }
        }

        public static class File
        {
            private static EventHandler<FileExistsArgs> _FileExists;
            public static event EventHandler<FileExistsArgs> FileExists { add { Hook(ref _FileExists, value); } remove { _FileExists -= value; } }
            private static EventHandler<FileArgs> _FileDelete;
            public static event EventHandler<FileArgs> FileDelete { add { Hook(ref _FileDelete, value); } remove { _FileDelete -= value; } }
            private static EventHandler<FileCopyArgs> _FileCopy;
            public static event EventHandler<FileCopyArgs> FileCopy { add { Hook(ref _FileCopy, value); } remove { _FileCopy -= value; } }

            public static bool Exists(string path)
            {
                var args = new FileExistsArgs { Path = path };
                _FileExists?.Invoke(null, args);
                return args.Exists;
            }

            public static void Copy(string source, string destination, bool overwrite)
            {
                _FileCopy?.Invoke(null, new FileCopyArgs { SourceFile = source, DestinationFile = destination, Overwrite = overwrite });
            }
        }
    }
}
