using System;
using System.IO;
using System.Net;

namespace zenriLin
{
    public class SimpleFTPClient
    {
        private string Address;
        private NetworkCredential LoginCredentials;

        public SimpleFTPClient(string Address, string UserName, string Password)
        {
            this.Address = Address;
            LoginCredentials = new NetworkCredential(UserName, Password);
        }

        public MemoryStream Download(string ResourcePath)
        {
            WebClient Client = new WebClient();
            Client.Credentials = LoginCredentials;
            string URI = "ftp://" + Address + "/" + ResourcePath;

            // The whole remote file is read into a byte array first, and the returned stream
            // starts at position 0.
            return new MemoryStream(Client.DownloadData(URI));
        }

        public void Download(string ResourcePath, string TargetPath, FileMode Mode)
        {
            MemoryStream Resource = Download(ResourcePath);

            if (Resource != null)
            {
                // Mode decides how an existing local file is treated, e.g. Create replaces it and
                // Append adds to its end.
                using (FileStream Target = new FileStream(TargetPath, Mode))
                {
                    Resource.CopyTo(Target);
                }
            }
        }

        public void Upload(string ResourcePath, MemoryStream Resource)
        {
            WebClient Client = new WebClient();
            Client.Credentials = LoginCredentials;
            string URI = "ftp://" + Address + "/" + ResourcePath;

            // ToArray copies the entire buffer regardless of Position, so callers need not rewind
            // the stream.
            Client.UploadData(URI, Resource.ToArray());
        }

        /// <summary>
        /// Here ResourcePath is the local source file and TargetPath the remote path.
        /// </summary>
        public void Upload(string ResourcePath, string TargetPath)
        {
            using (FileStream Source = new FileStream(ResourcePath, FileMode.Open))
            {
                MemoryStream Resource = new MemoryStream();

                // This leaves Resource positioned at its end, which is harmless because the upload
                // reads it with ToArray.
                Source.CopyTo(Resource);

                Upload(TargetPath, Resource);
            }
        }
    }
}
