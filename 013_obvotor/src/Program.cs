/*
 * Uploads a local directory tree to an FTP server using the URI, user, password and directory
 * given as arguments. GetNestedFiles walks the tree depth-first, calling mkdir on the shared
 * client for each directory and returning one entry per file. Main then replays those entries: for
 * each file it changes the local working directory, sends cwd and calls put. The original working
 * directory is restored afterwards.
 */
namespace obvotor
{
	using System;
	using System.IO;
	using ftp;
	using System.Collections.Generic;

	class Program 
	{
		/// <summary>
		/// Shared by every method; Main sets its uri and credentials before GetNestedFiles issues
		/// any mkdir.
		/// </summary>
		static FtpClient client = new FtpClient(
			""
		);

		/// <summary>
		/// Turns a remote-style path into a local one: "\ " becomes a space and "/" becomes "\", so
		/// "a/b\ c" yields "a\b c"; an empty input returns "".
		/// </summary>
		static string LocalDir(string dir)
		{
			string s = "";
			while (dir != "") 
			{
				if (dir.StartsWith("\\ ")) 
				{
					s += " ";
					dir = dir.Substring("\\ ".Length);
				}
				else if (dir.StartsWith("/")) 
				{
					s += @"\";
					dir = dir.Substring(1);
				}
				else 
				{
					s += dir.Substring(0, 1);
					dir = dir.Substring(1);
				}
			}
			return s;
		}

		/// <summary>
		/// Inverse of LocalDir: a space becomes "\ " and "\" becomes "/", so "a\b c" yields "a/b\
		/// c".
		/// </summary>
		static string RemoteDir(string dir)
		{
			string s = "";
			while (dir != "")
			{
				if (dir.StartsWith(" "))
				{
					s += @"\ ";
					dir = dir.Substring(1);
				}
				else if (dir.StartsWith("\\"))
				{
					s += @"/";
					dir = dir.Substring(1);
				}
				else
				{
					s += dir.Substring(0, 1);
					dir = dir.Substring(1);
				}
			}
			return s;
		}

		/// <summary>
		/// When netdir is true, dir is taken as remote-style and converted first; environment
		/// variables are expanded only after root and dir are joined.
		/// </summary>
		static void MakeDir(string root, string dir, bool netdir = true)
		{
			if (netdir)
				dir = LocalDir(dir);
			if (!Directory.Exists(Environment.ExpandEnvironmentVariables(root + @"\" + dir)))
				Directory.CreateDirectory(Environment.ExpandEnvironmentVariables(root + @"\" + dir));
		}

		/// <summary>
		/// Each entry is {local directory, remote directory, file name}. A directory's own files
		/// come before those of its subdirectories, and its mkdir is sent before any of its
		/// children's.
		/// </summary>
		static string[][] GetNestedFiles(string root, string dir)
		{
			var list = new List<string[]>();
			var info = new DirectoryInfo(root + @"\" + dir);

			client.mkdir(RemoteDir(dir));

			var files = info.GetFiles();

			if (files != null && files.Length != 0)
				for (var i = 0; i < files.Length; i++)
					list.Add(new string[] { root + @"\" + dir, RemoteDir(dir), files[i].Name });

			var directories = info.GetDirectories();

			if (directories != null && directories.Length != 0)
				for (var i = 0; i < directories.Length; i++)
					list.AddRange(GetNestedFiles(root, dir + @"\" + directories[i].Name));

			return list.ToArray();
		}


		static void Main(string[] args)
		{
			/*

			ftp_upload_directory URI User Password Directory

			*/

			if (args.Length < 4)
				Console.WriteLine("Not enough parameters.");

			else {
				DirectoryInfo outdir;
				try
				{
					outdir = new DirectoryInfo(Environment.ExpandEnvironmentVariables(args[3]));
				}
				catch (Exception e)
				{
					Console.Error.WriteLine($"Error accessing directory \"{Environment.ExpandEnvironmentVariables(args[3])}\": {e.Message}." + $"\nAborting.");
					return;
				}

				PrintConnectInfo(args[0]);

				client.uri = args[0];
				client.user(args[1], args[2]);
				client.Binary = true;
				client.Passive = true;
				client.KeepAlive = true;

				string[][] dirs;

				try
				{
					// Starting at "\" makes the root map to the remote path "/"; any scan or mkdir
					// exception aborts the run.
					dirs = GetNestedFiles(outdir.FullName, @"\");
				}
				catch (Exception e)
				{
					Console.Error.WriteLine($"Failed to scan directory: {e.Message}." + $"\nAborting.");
					return;
				}

				var currdir = Directory.GetCurrentDirectory();
				try
				{
					for (var i = 0; i < dirs.Length; i++)
					{
						if (dirs[i].Length > 1)
						{
							Directory.SetCurrentDirectory(LocalDir(dirs[i][0]));
							// The remote path is wrapped in double quotes so it is passed as one
							// argument.
							client.cwd(@"""" + dirs[i][1] + @"""");
							client.put(dirs[i][2], ftp.Parsing.StrippedLocalDirList(Directory.GetCurrentDirectory()));
						}

					}
				}
				finally
				{
					// Runs even when a put throws, so the caller's working directory is always
					// restored.
					Directory.SetCurrentDirectory(currdir);
				}
				Console.WriteLine("Finished.");
			}
		}

		static void PrintConnectInfo(string uri)
		{
			Console.WriteLine(@"Connecting to: " + uri);
			Console.WriteLine(@"User: * Password: *");
			Console.WriteLine(@"Using binary mode.");
			Console.WriteLine(@"Using passive mode.");
			Console.WriteLine(@"Using keep alive mode.");
		}

		static void PrintPutList(string filename, string dir)
		{
			Console.WriteLine($@"Local Directory: " + dir);
			Console.WriteLine(@"Put: " + filename);

			var list = ftp.Parsing.GlobbedFileList(filename, ftp.Parsing.StrippedLocalDirList(dir));
			foreach (var item in list)
				Console.WriteLine(@"put " + item);
		}

		static void PrintDirChange(string dir)
		{
			Console.WriteLine(@"Changing to directory: " + dir);
		}
	}
}
