using System;
using System.Collections.Generic;
using System.IO;

namespace ftp
{
	public static class FtpClientLocalOps
	{
		public static void ChangeLocalDirectory( string dirname )
		{
			Directory.SetCurrentDirectory( dirname );
		}

		public static string GetLocalDirectory()
		{
			return Directory.GetCurrentDirectory();
		}

		public static bool [] ldelete( string filename )
		{
			string[] f_entries = Directory.GetFileSystemEntries( Directory.GetCurrentDirectory()  );
			for( int i = 0; i < f_entries.Length; ++i )
			{
				// Entries come back as full paths; taking the last path component
				// leaves bare names so the pattern matches names, not paths.
				f_entries[i] = Path.GetFileName( f_entries[i] );
			}

			// An empty result yields an empty array, which prints as zero successes and zero
			// failures.
			string[] filelist = Parsing.GlobbedFileList( filename, f_entries );

			List<bool> result = new List<bool>();
			foreach( string x in filelist )
			{
				try
				{
					File.Delete( x );
					result.Add( true );
				}
				catch( Exception e )
				{
					result.Add( false );
				}
			}

			return result.ToArray();
		}

	} // end class FtpClientLocalOps

} // end namespace ftp
