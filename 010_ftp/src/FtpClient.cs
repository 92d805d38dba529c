/*
 * Wraps FtpWebRequest in a stateful remote session made of a server address that embeds the
 * tracked working directory, a credential, and transfer flags that NewFtpRequest copies into every
 * request it creates. ChangeDirectory moves the working directory by rebuilding the address, then
 * lists it to prove the move, and rolls back if the listing fails. The multi-file operations first
 * get candidate names from a remote name listing or a local list and filter them with
 * Parsing.GlobbedFileList. They then send one request per match and return one bool per match, in
 * order. TransferStream copies bytes for both uploads and downloads and closes both streams.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Collections.Generic;
using System.Linq;

namespace ftp
{
	public class FtpClient
	{
		/// <summary>
		/// Chunk size TransferStream uses for uploads and downloads; each call allocates a buffer
		/// of this size.
		/// </summary>
		static int BufferSize = 65536;

		/// <summary>
		/// Null means not connected: NewFtpRequest then throws InvalidOperationException, so every
		/// remote operation fails until BaseAddress is set to a non-empty value.
		/// </summary>
		private Uri addr;
		public string BaseAddress
		{
			get
			{
				// Returns an empty string rather than null, so the getter's output can be passed
				// back to the setter to clear the address.
				return addr != null ? addr.AbsoluteUri : "";
			}
			set
			{
				if( value != "" )
				{
					// Builds an ftp-scheme URI with value as its host part, so callers pass a host
					// (ChangeDirectory also appends a path) rather than a full URI.
					var temp = new System.UriBuilder( "ftp", value );
					addr = temp.Uri;
				}
				else
				{
					addr = null;
				}
			}
		}

		/// <summary>
		/// These three flags are copied into each request when NewFtpRequest creates it, so a
		/// change applies from the next request onward.
		/// </summary>
		public bool Binary = true;
		public bool Passive = true;
		public bool KeepAlive = true;

		public string ldseparator = "\\";

		/// <summary>
		/// Default credential until SetUser replaces it; every request built afterwards carries
		/// whichever credential is current.
		/// </summary>
		NetworkCredential userinfo = new NetworkCredential( "anonymous@anonymous", "" );

		/// <summary>
		/// Remote working directory, combined with each new directory through
		/// Parsing.GetNormalizedPath and written into addr's path; it starts at root.
		/// </summary>
		string wd = "/";

		public FtpClient( string uri = "" )
		{
			if( uri != "" )
			{
				this.BaseAddress = uri;
			}
		}

		/// <summary>
		/// Console-style aliases: cwd cleans its argument with RemotePath first, while put and get
		/// pass their arguments through unchanged.
		/// </summary>
		public string uri { get { return BaseAddress; } set { BaseAddress = value; } }
		public void user( string username, string password ) { SetUser( username, password ); }
		public bool cwd( string dir ) { return ChangeDirectory( RemotePath( dir ) ); }
		public bool[] put( string filename, string[] dirlist ) { return UploadFiles( filename, dirlist ); }
		public bool[] get( string filename, string localdir ) { return DownloadFiles( filename, localdir ); }

		// The console tools name remote folders in quotes or with "\ " for a space.
		static string RemotePath( string dir ) { return dir.Trim( '"' ).Replace( "\\ ", " " ); }

		public void SetUser( string username, string password )
		{
			userinfo = new NetworkCredential( username, password );
		}

		/// <summary>
		/// Returns false without touching wd when there is no address. Otherwise it commits the new
		/// wd and address first, then lists the directory as a probe; if the probe throws, wd and
		/// the address are restored from preserved.
		/// </summary>
		public bool ChangeDirectory( string dir )
		{
			bool result = false;
			string preserved = wd;
			if( addr != null )
			{
				string host = addr.Host;

				wd = Parsing.GetNormalizedPath( wd, dir );

				// Rebuilds the address from the bare host plus the full working directory, so the
				// old path in addr is replaced rather than appended to.
				host += "/%2F" + wd;
				BaseAddress = host;

				try
				{
					// The listing itself is discarded; only whether it throws decides the result.
					ListFiles( "" );
					result = true;
				}
				catch( Exception e )
				{
					wd = preserved;

					host = addr.Host;
					host += "/%2F" + wd;
					BaseAddress = host;

					result = false;
				}
			}
			else
			{
				result = false;
			}

			return result;
		}

		public string GetWorkingDirectory()
		{
			return wd;
		}

		/// <summary>
		/// Makes two round trips: a name listing that is filtered by the pattern, then a detailed
		/// listing. Every detailed line containing a matched name is returned, so a line that
		/// contains two matched names appears twice. With no match, the single line "No results."
		/// is returned instead of an empty array.
		/// </summary>
		public string[] ListFiles( string pattern )
		{
			var matches = Parsing.GlobbedFileList(
				pattern,
				GetTextResponseLines( NewFtpDirFileListRequest( addr ) ) );
			var lines = GetTextResponseLines( NewFtpDirRequest( addr ) );

			var result = new List<string>();

			foreach( string x in matches )
			{
				foreach( string y in lines )
				{
					if( y.Contains( x ) == true )
					{
						result.Add( y );
					}
				}
			}

			if( result.Count < 1 )
			{
				return new string[] { "No results." };
			}
			else
			{
				return result.ToArray();
			}
		}

		/// <summary>
		/// Each matched name is opened as a local path relative to the process's current directory
		/// and uploaded under the same name into the remote working directory. A slot becomes true
		/// once the data is written and is flipped to false if the server's response then throws.
		/// </summary>
		public bool[] UploadFiles( string filename, string[] dirlist )
		{
			var filelist = Parsing.GlobbedFileList( filename, dirlist );

			var result = new List<bool>();

			for( int i = 0; i < filelist.Length; ++i )
			{
				FtpWebRequest req;
				try
				{
					req = NewFtpPutRequest( addr, filelist[i] );

					using( FileStream local = new FileStream( filelist[i], FileMode.Open, FileAccess.Read ) )
					{
						TransferStream( local, req.GetRequestStream(), BufferSize );
					}

					result.Add( true );
				}
				catch( Exception e )
				{
					result.Add( false );

					// Clearing req skips the response step for a file already recorded as failed.
					req = null;
				}

				if( req != null )
				{
					try
					{
						// TransferStream has already closed the request stream, which completes
						// the upload before the response is read.
						req.GetResponse();
					}
					catch( Exception e )
					{
						result[result.Count - 1] = false;
					}
				}
			}

			return result.ToArray();
		}

		public bool[] DownloadFiles( string filename, string localdir )
		{
			// Candidate names come from the remote name listing. Each match is saved as localdir
			// plus a backslash plus the name, and FileMode.Create overwrites any existing file.
			var file_list = GetTextResponseLines( NewFtpDirFileListRequest( addr ) );
			var filelist = Parsing.GlobbedFileList( filename, file_list );

			var result = new List<bool>();
			foreach( var x in filelist )
			{
				try
				{
					string localpath = localdir + "\\" + x;
					// A listed name such as "..\x" resolves outside localdir; it counts as failed,
					// and no download request is sent for it.
					if( !IsInsideFolder( localdir, localpath ) )
						throw new IOException( "Remote file name does not map into the local directory: " + x );

					var response = GetFtpResponse( NewFtpGetRequest( addr, x ) );

					using( FileStream local = new FileStream( localpath, FileMode.Create, FileAccess.ReadWrite ) )
					{
						TransferStream( response.GetResponseStream(), local, BufferSize );
					}

					result.Add( true );
				}
				catch( Exception e )
				{
					result.Add( false );
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Compares full paths case-insensitively against a root that ends in a separator. With
		/// folder "C:\data", the path "C:\database\f" does not start with "C:\data\" and is
		/// rejected. A path equal to the root fails the length check.
		/// </summary>
		private static bool IsInsideFolder( string folder, string path )
		{
			string root = Path.GetFullPath( folder + "\\" );
			if( !root.EndsWith( Path.DirectorySeparatorChar.ToString() ) && !root.EndsWith( Path.AltDirectorySeparatorChar.ToString() ) )
				root += Path.DirectorySeparatorChar;

			string full = Path.GetFullPath( path );
			return full.Length > root.Length && full.StartsWith( root, StringComparison.OrdinalIgnoreCase );
		}

		public bool[] delete( string filename )
		{
			var filelist = Parsing.GlobbedFileList( filename, GetTextResponseLines( NewFtpDirFileListRequest( addr ) ) );

			var result = new List<bool>();

			foreach( var x in filelist )
			{
				try
				{
					var response = GetFtpResponse( NewFtpDeleteRequest( addr, x ) );
					result.Add( true );
				}
				catch( Exception e )
				{
					result.Add( false );
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Server errors propagate from here; the mkdir wrapper below strips quotes first and
		/// swallows only WebException.
		/// </summary>
		public void MakeDirectory( string dirname )
		{
			var response = GetFtpResponse( NewFtpMakeDirectoryRequest( addr, dirname ) );
		}

		public void mkdir( string dirname )
		{
			try { MakeDirectory( RemotePath( dirname ) ); }
			catch( WebException ) { }
		}

		/// <summary>
		/// For each match it tries to enter the directory. If that works, it deletes all files,
		/// calls itself with "*" for subdirectories, then returns with "..". The working directory
		/// changes during this, so the nested calls act inside the match. The results of the nested
		/// calls are discarded, and only the final remove request decides the slot.
		/// </summary>
		public bool[] rmdir( string dirname )
		{
			var filelist = Parsing.GlobbedFileList( dirname, GetTextResponseLines( NewFtpDirFileListRequest( addr ) ) );

			var result = new List<bool>();

			foreach( var x in filelist )
			{
				try
				{
					if( ChangeDirectory( x ) == true )
					{
						delete( "*" );
						rmdir( "*" );

						ChangeDirectory( ".." );
					}

					// The trailing slash is added to the directory name before the remove request
					// is sent.
					var response = GetFtpResponse( NewFtpRemoveDirectoryRequest( addr, x + "/" ) );

					result.Add( true );
				}
				catch( Exception e )
				{
					result.Add( false );
				}
			}

			return result.ToArray();
		}

		public void rename( string prv, string next )
		{
			var response = GetFtpResponse( NewFtpRenameRequest( addr, prv, next ) );
		}

		/// <summary>
		/// Reads until Read returns 0, writing each chunk as it arrives. Both streams are always
		/// closed, and close errors are swallowed so that any read or write exception still
		/// propagates; neither stream is usable afterwards.
		/// </summary>
		public void TransferStream( Stream source, Stream target, int bufsize )
		{
			byte[] buffer = new byte[bufsize];
			try
			{
				int chunk;
				do
				{
					chunk = source.Read( buffer, 0, bufsize );
					if( chunk > 0 )
					{
						target.Write( buffer, 0, chunk );
					}
				} while( chunk != 0 );
			}
			finally
			{
				try { source.Close(); }
				catch( Exception ) { }
				try { target.Close(); }
				catch( Exception ) { }
			}
		}

		//////////////////////////////////////////////////////////////////////////

		public string[] GetTextResponseLines( FtpWebRequest req )
		{
			// Decodes the body as UTF-8 and returns its lines in order. The reader and the
			// response are closed in the finally block even if reading throws.
			var result = new List<string>();

			FtpWebResponse response = GetFtpResponse( req );

			Stream responseStream = null;
			StreamReader reader = null;

			try
			{
				responseStream = response.GetResponseStream();
				reader = new StreamReader( responseStream, System.Text.Encoding.UTF8 );

				if( reader != null )
				{
					string line = "";
					// don't check for empty strings here
					while( (line = reader.ReadLine()) != null )
					{
						result.Add( line );
					}
				}
			}
			finally
			{
				if( reader != null )
					reader.Close();

				if( response != null )
					response.Close();
			}

			return result.ToArray();
		}

		public FtpWebResponse GetFtpResponse( FtpWebRequest req )
		{
			// Server and network errors surface here as exceptions; the multi-file callers turn
			// them into false slots.
			return (FtpWebResponse)req.GetResponse();
		}

		//////////////////////////////////////////////////////////////////////////

		public FtpWebRequest NewFtpRequest( Uri uri )
		{
			if( uri == null )
				throw new InvalidOperationException( "No FTP connection." );

			// Every request builder funnels through here, so the credential and the transfer flags
			// are read at creation time.
			var req = (FtpWebRequest)WebRequest.Create( uri );
			req.Credentials = userinfo;
			req.UseBinary = Binary;
			req.UsePassive = Passive;
			req.KeepAlive = KeepAlive;

			return req;
		}


		//////////////////////////////////////////////////////////////////////////
		// Basic ftp command abstractions

		public FtpWebRequest NewFtpDirRequest( Uri uri )
		{
			var req = NewFtpRequest( uri );
			req.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
			return req;
		}

		public FtpWebRequest NewFtpPutRequest( Uri uri, string filename )
		{
			// Target is the current address's absolute URI plus "/" and the name, so the file
			// lands in the working directory embedded in uri; the get, delete, mkdir and rmdir
			// builders below build their targets the same way.
			var actual_uri = new UriBuilder( uri.AbsoluteUri + "/" + filename ).Uri;
			var req = NewFtpRequest( actual_uri );
			req.Method = WebRequestMethods.Ftp.UploadFile;
			return req;
		}

		public FtpWebRequest NewFtpGetRequest( Uri uri, string filename )
		{
			var actual_uri = new UriBuilder( uri.AbsoluteUri + "/" + filename ).Uri;
			var req = NewFtpRequest( actual_uri );
			req.Method = WebRequestMethods.Ftp.DownloadFile;
			return req;
		}

		public FtpWebRequest NewFtpDirFileListRequest( Uri uri )
		{
			var req = NewFtpRequest( uri );
			req.Method = WebRequestMethods.Ftp.ListDirectory;
			return req;
		}

		public FtpWebRequest NewFtpDeleteRequest( Uri uri, string filename )
		{
			var actual_uri = new UriBuilder( uri.AbsoluteUri + "/" + filename ).Uri;
			var req = NewFtpRequest( actual_uri );
			req.Method = WebRequestMethods.Ftp.DeleteFile;
			return req;
		}

		public FtpWebRequest NewFtpMakeDirectoryRequest( Uri uri, string filename )
		{
			var actual_uri = new UriBuilder( uri.AbsoluteUri + "/" + filename ).Uri;
			var req = NewFtpRequest( actual_uri );
			req.Method = WebRequestMethods.Ftp.MakeDirectory;
			return req;
		}

		public FtpWebRequest NewFtpRemoveDirectoryRequest( Uri uri, string filename )
		{
			var actual_uri = new UriBuilder( uri.AbsoluteUri + "/" + filename ).Uri;
			var req = NewFtpRequest( actual_uri );
			req.Method = WebRequestMethods.Ftp.RemoveDirectory;
			return req;
		}

		public FtpWebRequest NewFtpRenameRequest( Uri uri, string prv, string next )
		{
			// The request goes to the old name's path, while RenameTo receives next exactly as the
			// caller passed it.
			var actual_uri = new UriBuilder( uri.AbsoluteUri + "/" + prv ).Uri;

			var req = NewFtpRequest( actual_uri );
			req.Method = WebRequestMethods.Ftp.Rename;

			// A string with the new name of the file (document.mvc, for example). Specify just the name for the file or directory with this property; do not include the old name or the path as part of the name. That is, the request should be made to the path /sample/document.mvc, and the RenameTo value should be document2.mvc.
			req.RenameTo = next;
			return req;
		}

	} // end class FtpClient

} // end namespace ftp
