/*
 * Downloads files over FTP from a list of lines read from a file or standard input, each split on
 * '?' into a remote directory and a file pattern. A shared static client gets its uri, then its
 * login, then its transfer modes, before any transfer. For each entry with at least two parts,
 * Main creates the matching directory under the output root, makes it the working directory,
 * changes the remote directory and calls get with the pattern. The starting working directory is
 * restored afterwards, even on failure.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace obvotor
{
	class Program
	{
		/// <summary>
		/// Created with an empty uri; Main sets the real uri before calling user.
		/// </summary>
		static ftp.FtpClient client = new ftp.FtpClient("");

		// Converts / and \ followed by space into the appropriate local characters.
		// Input "\ " is translated into " ".
		// Input "/" is translated into "\".
		// All other input is output with no change.
		private static string LocalDir(string dir)
		{
			string ret="";

			while(dir!="")
			{
				// The backslash-space pair is tested first so it becomes one space, while a lone
				// backslash falls through unchanged; for example "a/b\ c" gives "a\b c".
				if (dir.StartsWith("\\ "))
				{
					ret+=" ";
					dir=dir.Substring("\\ ".Length);
				}
				else if (dir.StartsWith("/"))
				{
					ret+="\\";
					dir=dir.Substring(1);
				}
				else
				{
					ret+=dir.Substring(0,1);
					dir=dir.Substring(1);
				}
			}

			return ret;
		}

		private static void MakeDir(string root, string dir, bool netdir=true)
		{
			if (netdir)
			{
				dir=LocalDir(dir);
			}

			// Variables are expanded after root and dir are joined, so a %VAR% in either part is
			// resolved.
			if (!Directory.Exists(Environment.ExpandEnvironmentVariables(
				root+"\\"+dir)))
			{
				Directory.CreateDirectory(Environment.ExpandEnvironmentVariables(
					root+"\\"+dir));
			}
		}

		private static void Main(string[] args)
		{
			// Arguments are uri, user, password, list path or "-", and an optional output root.
			if(args.Length<4)
			{
				Console.WriteLine("Not enough parameters.");
				return ;
			}

			string rootOutput;
			if(args.Length>4)
			{
				rootOutput=Environment.ExpandEnvironmentVariables(args[4]);
			}
			else
			{
				rootOutput=Environment.CurrentDirectory;
			}

			List<string[]> fileNames=new List<string[]>();

			if (args[3]=="-")
			{
				Console.WriteLine("Using list from standard input.");
			}
			else
			{
				Console.WriteLine("Using list from \""+args[3]+"\"");
			}

			try
			{
				using(StreamReader sr=new StreamReader(
					args[3]=="-"?
					Console.OpenStandardInput() :
					new FileStream(Environment.ExpandEnvironmentVariables(args[3]),
						FileMode.Open, FileAccess.Read)
					))
				{
					while(!sr.EndOfStream)
					{
						string s=sr.ReadLine();
						// An empty line ends the list, so any lines after it are ignored.
						if (s=="")
						{
							break;
						}
						// Lines without '?' yield one part and are skipped by the download loop;
						// parts beyond the second are ignored.
						fileNames.Add(s.Split('?'));
					}
				}
			} catch (Exception)
			{
				Console.Error.WriteLine("Failed to open file list. Aborting.");
				return ;
			}

			PrintConnectInfo(args[0]);
			client.uri=args[0];
			client.user(args[1], args[2]);

			client.Binary=true;
			client.Passive=true;
			client.KeepAlive=true;

			string start=Directory.GetCurrentDirectory();
			try
			{
				for(int i=0; i<fileNames.Count; i++)
				{
					if (fileNames[i].Length>1)
					{
						MakeDir(rootOutput, fileNames[i][0], true);

						Directory.SetCurrentDirectory(rootOutput+"\\"+
							LocalDir(fileNames[i][0]));
						PrintDirChange("\""+fileNames[i][0]+"\"");
						client.cwd(fileNames[i][0]);
						Console.WriteLine("Getting: \""+fileNames[i][1]+"\"");

						bool[] files=client.get(fileNames[i][1],
							Directory.GetCurrentDirectory());
						Console.WriteLine("Got "+files.Length+" files.");
					}
				}
			}
			finally
			{
				Directory.SetCurrentDirectory(start);
			}

			Console.WriteLine("Finished.");
		}

		private static void PrintConnectInfo(string uri)
		{
			Console.WriteLine("Connecting to: "+uri);
			// Credentials are masked rather than printed.
			Console.WriteLine("User: * Password: *");
			Console.WriteLine("Using binary mode.");
			Console.WriteLine("Using passive mode.");
			Console.WriteLine("Using keep alive mode.");
		}

		private static void PrintPutList(string filename, string dir)
		{
			Console.WriteLine("Local Directory: "+dir);
			Console.WriteLine("Put: "+filename);
			// Prints each entry of dir that GlobbedFileList keeps for the pattern.
			string[] files=ftp.Parsing.GlobbedFileList(filename,
				ftp.Parsing.StrippedLocalDirList(dir));
			foreach(string f in files)
			{
				Console.WriteLine("put "+f);
			}
		}

		private static void PrintDirChange(string dir)
		{
			Console.WriteLine("Changing to directory: "+dir);
		}
	}
}
