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
            public static event EventHandler OpenPort;
            public static event EventHandler ClosePort;
            public static event EventHandler RdByte;
            public static event EventHandler WrByte;
            /// <summary>Sender is the caller's List&lt;string&gt;, which the handler fills.</summary>
            public static event EventHandler GetPorts;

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
                GetPorts?.Invoke(ports, EventArgs.Empty);
                return ports;
            }

            public void Open()
            {
                OpenPort?.Invoke(this, EventArgs.Empty);
            }

            public void Close()
            {
                ClosePort?.Invoke(this, EventArgs.Empty);
            }

            public byte ReadByte()
            {
                RdByte?.Invoke(this, EventArgs.Empty);
                return buf;
            }

            public void WriteByte(byte b)
            {
                buf = b;
                WrByte?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A Stream over the one the platform layer opens for the path.
        /// </summary>
        public class PseudoFileStream : Stream
        {
            public static event EventHandler<FileOpenArgs> GetFileStream;

            public Stream fs;

            public PseudoFileStream(string path, FileMode mode, FileAccess access)
            {
                var args = new FileOpenArgs
                {
                    Path = path,
                    Mode = (mode == FileMode.create_always) ? System.IO.FileMode.Create : System.IO.FileMode.Open,
                    Access = (access == FileAccess.write) ? System.IO.FileAccess.Write : System.IO.FileAccess.Read,
                };
                GetFileStream?.Invoke(this, args);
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
            public static event EventHandler<DirArgs> GetCurDir;
            public static event EventHandler<DirExistsArgs> DirExists;
            public static event EventHandler<DirArgs> Create;

            public static bool Exists(string path)
            {
                var args = new DirExistsArgs { Directory = path };
                DirExists?.Invoke(null, args);
                return args.Exists;
            }

            public static void CreateDirectory(string path)
            {
                Create?.Invoke(null, new DirArgs { Directory = path });
            }
        }

        public static class File
        {
            public static event EventHandler<FileExistsArgs> FileExists;
            public static event EventHandler<FileArgs> FileDelete;
            public static event EventHandler<FileCopyArgs> FileCopy;

            public static bool Exists(string path)
            {
                var args = new FileExistsArgs { Path = path };
                FileExists?.Invoke(null, args);
                return args.Exists;
            }

            public static void Copy(string source, string destination, bool overwrite)
            {
                FileCopy?.Invoke(null, new FileCopyArgs { SourceFile = source, DestinationFile = destination, Overwrite = overwrite });
            }
        }
    }
}
