/*
 * Runs an interactive read-and-dispatch loop over a single FtpClient. Each input line is split
 * into a command word and the rest, the word is matched against fixed aliases, and the rest is
 * handed to the matching client or local operation. Multi-file commands print success and failure
 * counts from the bool arrays they return. The open and user commands only record state and raise
 * a flag; the root change that contacts the server runs at the top of the next pass. Password
 * input is read key by key through a small hidden-text editor.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A Command Prompt based FTP client
/// </summary>
namespace ftp
{
	public class FtpConsole
	{
		private delegate bool[] MultiBoolOp( string param );
		private delegate bool[] MultiBoolArrayOp( string[] param );

		/// <summary>
		/// Widths passed to TruncatedString, which pads shorter text to the width minus one and
		/// cuts longer text to the width.
		/// </summary>
		int HelpColumnAWidth = 15;
		int HelpColumnBWidth = 65;

		/// <summary>
		/// Used only by PrintHelp; the switch in Interpreter is what accepts commands, so a new
		/// command needs an entry in both places.
		/// </summary>
		string[][] Help = new string[][]
		{
			new string[] { "?", "Show help." },
			new string[] { "ascii", "Use ascii transfer mode." },
			new string[] { "binary", "Use binary transfer mode." },
			new string[] { "bye", "Exit this program." },
			new string[] { "cd", "Change remote directory." },
			new string[] { "close", "Close connection to remote system." },
			new string[] { "cwd", "Change remote directory." },
			new string[] { "delete", "Delete remote file(s)." },
			new string[] { "dir", "List contents of remote directory." },
			new string[] { "disconnect", "Close connection to remote system." },
			new string[] { "exit", "Exit this program." },
			new string[] { "get", "Download file(s)." },
			new string[] { "help", "Show help." },
			new string[] { "lcd", "Change local directory." },
			new string[] { "lcwd", "Change local directory." },
			new string[] { "ldelete", "Delete remote file(s)." },
			new string[] { "lpwd", "Show current local directory." },
			new string[] { "lls", "List contents of local directory." },
			new string[] { "ls", "List contents of remote directory." },
			new string[] { "mdelete", "Delete remote file(s)." },
			new string[] { "mkdir", "Create remote directory." },
			new string[] { "mget", "Download file(s)." },
			new string[] { "mput", "Upload file(s)." },
			new string[] { "open", "Open connection to remote system." },
			new string[] { "put", "Upload file(s)." },
			new string[] { "pwd", "Show current remote directory.", },
			new string[] { "quit", "Exit this program." },
			new string[] { "recv", "Download file(s)." },
			new string[] { "rm", "Delete remote file(s)." },
			new string[] { "rmdir", "Delete remote directory." },
			new string[] { "send", "Upload file(s)." },
			new string[] { "rename", "Changes remote file name." },
			new string[] { "rn", "Changes remote file name." }
		};


		//////////////////////////////////////////////////////////////////////////

		FtpClient ftp = new FtpClient( "" );

		public FtpConsole()
		{
		}

		/// <summary>
		/// Loops until bye, quit or exit. Only the cd, lcd, ls, mkdir and rename branches catch
		/// exceptions here. The bool-array commands rely on the client catching per-file errors,
		/// and anything thrown before a client's per-file loop leaves this method.
		/// </summary>
		public void Interpreter( string[] args )
		{
			string cmd = "";
			string param = "";
			string[] parsed_halves = new string[2];

			bool quit = false;
			bool needsinit = true;

			// set title
			Console.Title = "FTP Console Client";

			// set local dir to actual
			FtpClientLocalOps.ChangeLocalDirectory( Directory.GetCurrentDirectory() );


			do
			{
				// Deferred from open and user, so the server is contacted with the new address and
				// credential before the prompt is shown.
				if( needsinit == true )
				{
					ftp.ChangeDirectory( "/" );
					needsinit = false;
				}

				// The prompt is the remote working directory followed by "# ".
				parsed_halves = cmd_and_param( ReadLineWithPrompt( ftp.GetWorkingDirectory() + "# " ) );

				cmd = parsed_halves[0];
				param = parsed_halves[1];

				string[] f_entries, filelist;

				// Matching is exact and case-sensitive, so "LS" falls through to the
				// unknown-command message.
				switch( cmd )
				{

				case "ascii":
					ftp.Binary = false;
					break;

				case "binary":
					ftp.Binary = true;
					break;

				case "bye":
				case "quit":
				case "exit":
					quit = true;
					break;

				case "cd":
				case "cwd":
					try
					{
						if( ftp.ChangeDirectory( param ) == false )
							Console.WriteLine( "Failed to change remote folder." );
					}
					catch( Exception e )
					{
						Console.WriteLine( "Error changing directory: " + e.Message );
					}
					break;

				case "close":
				case "disconnect":
					// Drops only the address; the remote working directory keeps its value until
					// the next open triggers ChangeDirectory("/").
					ftp.BaseAddress = "";
					break;

				case "delete":
				case "rm":
					PrintResult( ftp.delete( param ) );
					break;

				case "mget": // transfer multiple
				case "get":
				case "recv": // receive
					// Files are written into the process's current directory, which lcd changes.
					PrintResult( ftp.DownloadFiles( param, FtpClientLocalOps.GetLocalDirectory() ) );
					break;

				case "lcd":
				case "lcwd":
					try
					{
						FtpClientLocalOps.ChangeLocalDirectory( param );
						Console.Write( "Local directory: " );
						Console.WriteLine( FtpClientLocalOps.GetLocalDirectory() );
					}
					catch( Exception e )
					{
						Console.WriteLine( "Error changing local directory: " + e.Message );
					}
					break;

				case "ldelete":
					PrintResult( FtpClientLocalOps.ldelete( param ) );
					break;

				case "lpwd":
					Console.WriteLine( FtpClientLocalOps.GetLocalDirectory() );
					break;

				case "lls":
					// Lists names without their paths and filters them with the same glob used by
					// the other commands; an empty pattern is passed through as is.
					f_entries = Directory.GetFileSystemEntries( Directory.GetCurrentDirectory() );

					for( int i = 0; i < f_entries.Length; ++i )
					{
						f_entries[i] = Path.GetFileName( f_entries[i] );
					}

					filelist = Parsing.GlobbedFileList( param, f_entries );

					Console.WriteLine( "Items found: " + filelist.Length );
					print_string_array( filelist );
					break;

				case "ls":
				case "dir":
					try
					{
						var response = ftp.ListFiles( param );
						print_string_array( response );
					}
					catch( Exception e )
					{
						Console.WriteLine( "Error listing directory: " + e.Message );
					}

					break;

				case "open":
					needsinit = true;

					// param is taken as the host name; no server contact happens until the next
					// loop pass.
					ftp.BaseAddress = param;
					break;

				case "mput": // transfer multiple
				case "put":
				case "send": // send
					// Candidate local names come from Parsing.StrippedLocalDirList of the current
					// directory and are filtered by param inside UploadFiles.
					PrintResult( ftp.UploadFiles( param, Parsing.StrippedLocalDirList( Directory.GetCurrentDirectory() ) ) );
					break;

				case "mkdir":
					try
					{
						// Calls MakeDirectory directly rather than the mkdir wrapper, so quotes
						// stay in the name and any error is printed.
						ftp.MakeDirectory( param );
					}
					catch( Exception e )
					{
						Console.WriteLine( "Error making directory: " + e.Message );
					}
					break;

				case "pwd":
					Console.WriteLine( "Current directory: " + ftp.GetWorkingDirectory() );
					break;

				case "rename":
				case "rn":
					var fn = get_prv_next_filenames( param );
					try
					{
						ftp.rename( fn[0], fn[1] );
					}
					catch( Exception e )
					{
						Console.WriteLine( "Error changing name: " + e.Message );
					}
					break;

				case "rmdir":
					PrintResult( ftp.rmdir( param ) );
					break;

				case "user":
					needsinit = true;

					// Reuses parsed_halves as [user, password]; the new credential is used from
					// the next request onward.
					parsed_halves = get_credentials( param );

					string username = parsed_halves[0];
					string password = parsed_halves[1];

					ftp.SetUser( username, password );

					Console.WriteLine( "Session credentials set." );
					break;

				case "?":
				case "help":
					PrintHelp();
					break;

				default:
					Console.WriteLine( "Unknown command: " + cmd );
					break;

				} // end switch

			} while( quit == false );
		}

		/// <summary>
		/// Splits on single spaces, taking the first token as the user name and the second as the
		/// password; extra tokens are ignored. Any missing part is prompted for, and a blank user
		/// name falls back to the default. For example, "admin secret x" gives admin and secret,
		/// while "" splits to one empty token, so both parts are prompted for.
		/// </summary>
		private string[] get_credentials( string param )
		{
			string[] result = new string[2];

			string[] parsed_halves = param.Split( ' ' );
			string username, password;

			if( parsed_halves.Length >= 1 && parsed_halves[0] != "" )
			{
				username = parsed_halves[0];
			}
			else
			{
				username = ReadLineWithPrompt( "User name [anonymous@anonymous]:" );
				if( username == "" )
				{
					username = "anonymous@anonymous";
				}
			}

			if( parsed_halves.Length > 1 )
			{
				password = parsed_halves[1];
			}
			else
			{
				password = ReadMaskedLineWithPrompt( "Password: " );
			}

			result[0] = username;
			result[1] = password;

			return result;
		}

		private void print_string_array( string[] input )
		{
			for( int i = 0; i < input.Length; ++i )
			{
				Console.WriteLine( input[i] );
			}
		}

		/// <summary>
		/// Moves characters from the front of input into the command while Parsing.IsWhiteSpace
		/// reports false for the remaining text, then drops characters while it reports true;
		/// whatever is left is the parameter, unchanged.
		/// </summary>
		private string[] cmd_and_param( string input )
		{
			string[] result = new string[2];
			string cmd = "", param = "";

			while( input != "" && Parsing.IsWhiteSpace( input ) == false )
			{
				cmd += input[0];
				input = input.Substring( 1 );
			}
			while( input != "" && Parsing.IsWhiteSpace( input ) == true )
			{
				input = input.Substring( 1 );
			}

			param = input;

			result[0] = cmd;
			result[1] = param;

			return result;
		}

		/// <summary>
		/// The first two parsed tokens become the old and new names, and each missing one is
		/// prompted for; further tokens are ignored.
		/// </summary>
		private string[] get_prv_next_filenames( string param )
		{
			string[] result = new string[2];

			string[] parsed = Parsing.ParseString( param );

			// prv
			if( parsed.Length > 0 )
			{
				result[0] = parsed[0];
				Console.WriteLine( "Renaming: " + result[0] );
			}
			else
			{
				result[0] = ReadLineWithPrompt( "Old name: " );
			}

			// next
			if( parsed.Length > 1 )
			{
				result[1] = parsed[1];
				Console.WriteLine( "to: " + result[1] );
			}
			else
			{
				result[1] = ReadLineWithPrompt( "New name: " );
			}

			return result;
		}

		/// <summary>
		/// Keeps a cursor pos into the hidden text: printable keys insert at pos, Backspace removes
		/// the character before pos, and the arrow keys move it. Nothing is echoed. For example,
		/// typing "ab", then Left, then "x" yields "axb". Keys listed below, and those
		/// FilteredKeyReader maps to Zoom, are ignored.
		/// </summary>
		string MaskedConsoleRead()
		{
			string result = "";
			int pos = 0;

			ConsoleKeyInfo k;

			do
			{
				k = FilteredKeyReader();

				switch( k.Key )
				{

				case ConsoleKey.Backspace:
					if( pos > 0 )
					{
						result = result.Remove( pos - 1, 1 );
						--pos;
					}
					break;

				case ConsoleKey.Enter:
					break;

				case ConsoleKey.LeftArrow:
					if( pos > 0 )
						--pos;

					break;

				case ConsoleKey.RightArrow:
					if( pos < result.Length - 1 )
						++pos;

					break;

				case ConsoleKey.Delete:
					if( pos > 0 && pos < result.Length )
					{
						result = result.Remove( pos, 1 );
					}
					break;

				case ConsoleKey.Home:
				case ConsoleKey.UpArrow:
				case ConsoleKey.DownArrow:
				case ConsoleKey.Insert:
				case ConsoleKey.Help:
				case ConsoleKey.F1:
				case ConsoleKey.F2:
				case ConsoleKey.F3:
				case ConsoleKey.F4:
				case ConsoleKey.F5:
				case ConsoleKey.F6:
				case ConsoleKey.F7:
				case ConsoleKey.F8:
				case ConsoleKey.F9:
				case ConsoleKey.F10:
				case ConsoleKey.F11:
				case ConsoleKey.F12:
				case ConsoleKey.F13:
				case ConsoleKey.F14:
				case ConsoleKey.F15:
				case ConsoleKey.F16:
				case ConsoleKey.F17:
				case ConsoleKey.F18:
				case ConsoleKey.F19:
				case ConsoleKey.F20:
				case ConsoleKey.F21:
				case ConsoleKey.F22:
				case ConsoleKey.F23:
				case ConsoleKey.F24:
				case ConsoleKey.Zoom:
					break;

				default:
					result = result.Insert( pos, k.KeyChar.ToString() );
					++pos;

					break;

				} // end switch

			} while( k.Key != ConsoleKey.Enter );

			// The keys were read without echo, including Enter, so the line break has to be
			// written explicitly.
			Console.WriteLine();
			return result;
		}

		string ReadLineWithPrompt( string prompt )
		{
			Console.Write( prompt );
			return Console.ReadLine();
		}

		string ReadMaskedLineWithPrompt( string prompt )
		{
			Console.Write( prompt );
			return MaskedConsoleRead();
		}

		/// <summary>
		/// Reads one key without echo and replaces each listed special key with a space-character
		/// key tagged Zoom, which MaskedConsoleRead ignores, so these keys never reach the
		/// password.
		/// </summary>
		public ConsoleKeyInfo FilteredKeyReader()
		{
			var key = Console.ReadKey( intercept: true );

			switch( key.Key )
			{
			case ConsoleKey.Pause:
			case ConsoleKey.Clear:
			case ConsoleKey.PageUp:
			case ConsoleKey.PageDown:
			case ConsoleKey.Select:
			case ConsoleKey.Print:
			case ConsoleKey.Execute:
			case ConsoleKey.PrintScreen:
			case ConsoleKey.LeftWindows:
			case ConsoleKey.RightWindows:
			case ConsoleKey.Applications:
			case ConsoleKey.Sleep:
			case ConsoleKey.Separator:
			case ConsoleKey.BrowserBack:
			case ConsoleKey.BrowserForward:
			case ConsoleKey.BrowserRefresh:
			case ConsoleKey.BrowserStop:
			case ConsoleKey.BrowserSearch:
			case ConsoleKey.BrowserFavorites:
			case ConsoleKey.BrowserHome:
			case ConsoleKey.VolumeMute:
			case ConsoleKey.VolumeDown:
			case ConsoleKey.VolumeUp:
			case ConsoleKey.MediaNext:
			case ConsoleKey.MediaPrevious:
			case ConsoleKey.MediaStop:
			case ConsoleKey.MediaPlay:
			case ConsoleKey.LaunchMail:
			case ConsoleKey.LaunchMediaSelect:
			case ConsoleKey.LaunchApp1:
			case ConsoleKey.LaunchApp2:
			case ConsoleKey.Process:
			case ConsoleKey.Packet:
			case ConsoleKey.Attention:
			case ConsoleKey.CrSel:
			case ConsoleKey.ExSel:
			case ConsoleKey.EraseEndOfFile:
			case ConsoleKey.Play:
			case ConsoleKey.Zoom:
			case ConsoleKey.NoName:
			case ConsoleKey.Pa1:
			case ConsoleKey.OemClear:
				return new ConsoleKeyInfo( ' ', ConsoleKey.Zoom, false, false, false );
			}

			return key;
		}

		private void PrintHelp()
		{
			foreach( string[] h in Help )
			{
				PrintHelpLine( h[0], h[1] );
			}
		}

		private void PrintHelpLine( string first, string second )
		{
			PrintHelpLine( first, HelpColumnAWidth, second, HelpColumnBWidth );
		}

		private void PrintHelpLine( string first, int lena, string second, int lenb )
		{
			System.Console.WriteLine( TruncatedString( first, lena ) + TruncatedString( second, lenb ) );
		}

		/// <summary>
		/// Pads with spaces until the length reaches len - 1 and cuts anything longer than len down
		/// to len; a length of len - 1 or exactly len is left unchanged. With len 15, "cd" becomes
		/// "cd" plus 12 spaces.
		/// </summary>
		private string TruncatedString( string s, int len )
		{
			if( s.Length < len - 1 )
			{
				do
				{
					s += " ";
				} while( s.Length < len - 1 );
			}
			else if( s.Length > len )
			{
				s = s.Substring( 0, len );
			}

			return s;
		}

		private int GetSuccessCount( bool[] input )
		{
			int s = 0, f = 0;

			for( int i = 0; i < input.Length; ++i )
			{
				if( input[i] == true )
					++s;
				else
					++f;
			}

			return s;
		}

		private int GetFailureCount( bool[] input )
		{
			int s = 0, f = 0;

			for( int i = 0; i < input.Length; ++i )
			{
				if( input[i] == true )
					++s;
				else
					++f;
			}

			return f;
		}

		/// <summary>
		/// An empty array, as returned when a pattern matches nothing, prints "0 operations
		/// successful, 0 operations failed."
		/// </summary>
		private void PrintResult( bool[] r )
		{
			System.Console.WriteLine( GetSuccessCount( r ) + " operations successful, " + GetFailureCount( r ) + " operations failed." );
		}

	} // end class FtpConsole

} // end namespace ftp
