/*
 * Implements a two-pane FTP browser form. The left list shows entries in the process current
 * directory, and the right list shows lines from a directory-list request against the shared
 * FtpClient's BaseAddress. The server, user and password boxes write all three values into that
 * one client whenever any of them loses focus. Double-clicking an entry either changes directory
 * or offers an upload or download, then reports the first result flag on the status strip. Each
 * path box saves its text on Enter and puts it back if the directory change made on Leave throws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ftp
{
	public class FtpGui : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox ServerInfoItems;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblConnectInfoOk;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.SplitContainer FileDisplayArea;
		private System.Windows.Forms.TextBox txtLocalPath;
		private System.Windows.Forms.ListBox lbLocalFiles;
		private System.Windows.Forms.ListBox lbRemoteFiles;
		private System.Windows.Forms.TextBox txtRemotePath;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel statusstrip_output;

		/// <summary>
		/// One client serves every operation; it starts with an empty address and gets its server
		/// and credentials later through SetServerInfo.
		/// </summary>
		FtpClient ftp = new FtpClient("");
		bool RefreshDisplays = false;
		/// <summary>
		/// Holds the local path text as it was on Enter, so a failed change in Leave can put it
		/// back.
		/// </summary>
		string prvlocalpath = "";
		/// <summary>
		/// While set, txtLocalPath_Leave returns at once; lbLocalFiles_DoubleClick sets it for its
		/// whole run.
		/// </summary>
		bool localpath_disable_update = false;
		string prvremotepath = "";
		bool remotepath_disable_update = false;

		private System.ComponentModel.IContainer components = null;
		
						
		public FtpGui(string[] args)
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			// The remote path starts at the root and the local path at the process directory; only
			// the local list is filled here.
			txtRemotePath.Text = "/";
			txtLocalPath.Text = System.IO.Directory.GetCurrentDirectory();
			FtpClientLocalOps.ChangeLocalDirectory(txtLocalPath.Text);
			 
			ReloadLocalFiles();
		}		
		
		/// <summary>
		/// KeyPreview routes keys here first. KeyDown reloads both lists when F5 is pressed; if
		/// the flag is set, both lists reload on the following KeyPress, and that keystroke is
		/// marked handled so it never reaches the focused control.
		/// </summary>
		private void FtpGui_KeyPress(object sender, KeyPressEventArgs e)
		{
			if( RefreshDisplays )
			{
				ReloadLocalFiles();
				ReloadRemoteFiles();
				RefreshDisplays = false;
				e.Handled = true;
			}
		}
		
		private void FtpGui_KeyDown(object sender, KeyEventArgs e)
		{
			if( e.KeyCode == Keys.F5 )
			{
				ReloadLocalFiles();
				ReloadRemoteFiles();
				e.Handled = true;
			}
		}
		
		void txtLocalPath_Enter(object sender, EventArgs e)
		{
			prvlocalpath = txtLocalPath.Text;
		}
		
		void txtLocalPath_Leave(object sender, EventArgs e)
		{
			if( localpath_disable_update )
				return;
			
			try
			{				
				// The server fields are written into the client again before the directory change.
				// An exception from either call restores the saved text, and the list reloads in
				// both cases.
				SetServerInfo(ftp, txtServer.Text, txtUser.Text, txtPassword.Text);
				FtpClientLocalOps.ChangeLocalDirectory(txtLocalPath.Text);
				
				
			}
			catch( Exception )
			{
				txtLocalPath.Text = prvlocalpath;
			}
			
			ReloadLocalFiles();
		}
		
		void lbLocalFiles_DoubleClick(object sender, EventArgs e)
		{
			try{
				
				localpath_disable_update = true;
				
				// Joining with a backslash lets ".." move up: "C:\data" + "\\" + ".." exists, and
				// GetCurrentDirectory then reports "C:\". With nothing selected the name is null,
				// so the path ends in a bare backslash and the same directory reloads.
				string new_local_path = txtLocalPath.Text + "\\" + ((string)lbLocalFiles.SelectedItem);
				
				if( System.IO.Directory.Exists(new_local_path) )
				{
					System.IO.Directory.SetCurrentDirectory(new_local_path);
					txtLocalPath.Text = System.IO.Directory.GetCurrentDirectory();
					FtpClientLocalOps.ChangeLocalDirectory(txtLocalPath.Text);
					ReloadLocalFiles();
				}
				else
				{
					if( MessageBox.Show(
							"Upload file '"+(string)lbLocalFiles.SelectedItem+"'?", 
							"Upload File",
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Asterisk) == DialogResult.Yes )
					{
						try{
							// Only the first flag is reported; an empty array means no upload was
							// attempted.
							bool[] ret = ftp.UploadFiles((string)lbLocalFiles.SelectedItem, 
											     Parsing.StrippedLocalDirList(txtLocalPath.Text));
							
							if(ret.Length != 0)
							{
								if(ret[0] == true)
									SetStatus("Upload succeeded.");
								else
									SetStatus("Upload failed.");
							}
							else
							{
								SetStatus("Upload not initiated.");
							}
						}
						catch( Exception err )
						{
							statusstrip_output.Text = "Error uploading file: "+err.Message;
						}
					}
					
					// The remote list reloads whether the prompt was answered yes or no.
					ReloadRemoteFiles();
				}
				
				
			}
			finally
			{
				// Runs even if an exception leaves the handler, so the Leave handler is never left
				// switched off.
				localpath_disable_update = false;
				
			}
		}
		
		private void ReloadLocalFiles()
		{
			try{
				ReloadFileList(lbLocalFiles, CurDirFileList());
			}
			catch( Exception err)
			{
				statusstrip_output.Text = "Error loading local file info: "+err.Message;
			}
		}
		
		void txtRemotePath_Enter(object sender, EventArgs e)
		{
			prvremotepath = txtRemotePath.Text;
		}
		
		void txtRemotePath_Leave(object sender, EventArgs e)
		{
			if( remotepath_disable_update )
				return;
			
			try
			{				
				SetServerInfo(ftp, txtServer.Text, txtUser.Text, txtPassword.Text);
				
				ftp.ChangeDirectory(txtRemotePath.Text);
			}
			catch( Exception )
			{
				txtRemotePath.Text = prvremotepath;
			}
			
			ReloadRemoteFiles();
		}
		
		void lbRemoteFiles_DoubleClick(object sender, EventArgs e)
		{
			
			try{
				
				remotepath_disable_update = true;
				
				// The selected name is joined with a slash, so from "/" picking "pub" asks for
				// "//pub". On success the box shows the server's answer from GetWorkingDirectory,
				// not the joined string.
				string new_remote_path = txtRemotePath.Text + "/" + ((string)lbRemoteFiles.SelectedItem);
				
				if( ftp.ChangeDirectory(new_remote_path) )
				{
					txtRemotePath.Text = ftp.GetWorkingDirectory();
					
					ReloadRemoteFiles();
				}
				else
				{
					// The short-circuit skips the prompt when no file of that name exists in the
					// process current directory, so only an overwrite asks first.
					if(System.IO.File.Exists(System.IO.Directory.GetCurrentDirectory() + "\\" + ((string)lbRemoteFiles.SelectedItem)) == false
					   || MessageBox.Show(
							"Download and overwrite file '"+(string)lbRemoteFiles.SelectedItem+"'?", 
							"Download File",
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Asterisk) == DialogResult.Yes )
					{
						try{
							bool[] ret = ftp.DownloadFiles((string)lbRemoteFiles.SelectedItem, 
											     System.IO.Directory.GetCurrentDirectory());
							
							if(ret.Length != 0)
							{
								if(ret[0] == true)
									SetStatus("Download succeeded.");
								else
									SetStatus("Download failed.");
							}
							else
							{
								SetStatus("Download not initiated.");
							}
						}
						catch( Exception err )
						{
							SetStatus("Error downloading file: "+err.Message);
						}
					}
					
					// The local list reloads so a downloaded file appears.
					ReloadLocalFiles();
				}
				
				
			}
			finally
			{
				remotepath_disable_update = false;
				
			}
		}
		
		private void ReloadRemoteFiles()
		{
			try{
				// The listing is read from BaseAddress as an absolute Uri. Any failure, including
				// an address Uri cannot parse, goes to the status strip and leaves the list
				// unchanged.
				ReloadFileList(lbRemoteFiles, 
							   ftp.GetTextResponseLines(
							   		ftp.NewFtpDirFileListRequest(new Uri(ftp.BaseAddress))
							   ));
			}
			catch( Exception err)
			{
				statusstrip_output.Text = "Error loading remote file info: "+err.Message;
			}
		}
		
		/// <summary>
		/// Sets the client's address and credentials together, so each caller applies all three
		/// text boxes at once.
		/// </summary>
		private void SetServerInfo(FtpClient client, string server, string user, string password)
		{
			client.BaseAddress = server;
			client.SetUser(user, password);
		}
		
		/// <summary>
		/// Clears the list and puts ".." first, so every listing offers a way up by double-click.
		/// </summary>
		private void ReloadFileList(ListBox lb, string[] items)
		{
			lb.Items.Clear();
			lb.Items.Add("..");
			lb.Items.AddRange(items);
		}      
		
		/// <summary>
		/// Reads the process current directory rather than txtLocalPath, so the list matches the
		/// path box only while the two agree.
		/// </summary>
		private string[] CurDirFileList()
		{
			string[] files = System.IO.Directory.GetFileSystemEntries(System.IO.Directory.GetCurrentDirectory());			
			for(int i=0;i<files.Length;i++)
			{
				// Strips the directory and its separator: "C:\data\a.txt" under "C:\data"
				// leaves "a.txt".
				files[i] = System.IO.Path.GetFileName(files[i]);
			}
			return files;			
		}       		
		
		/// <summary>
		/// Each of the three server boxes writes all three values on Leave, so the client has the
		/// latest text whichever box was edited.
		/// </summary>
		void txtServer_Leave(object sender, EventArgs e)
		{
			SetServerInfo(ftp, txtServer.Text, txtUser.Text, txtPassword.Text);
		}
		
		void txtUser_Leave(object sender, EventArgs e)
		{
			SetServerInfo(ftp, txtServer.Text, txtUser.Text, txtPassword.Text);
		}
		
		void txtPassword_Leave(object sender, EventArgs e)
		{
			SetServerInfo(ftp, txtServer.Text, txtUser.Text, txtPassword.Text);
		}
		
		/// <summary>
		/// The status strip holds one message at a time; each call replaces the previous text.
		/// </summary>
		private void SetStatus(string s)
		{
			statusstrip_output.Text = s;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		void InitializeComponent()
		{
			this.ServerInfoItems = new System.Windows.Forms.GroupBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblConnectInfoOk = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.FileDisplayArea = new System.Windows.Forms.SplitContainer();
			this.txtLocalPath = new System.Windows.Forms.TextBox();
			this.lbLocalFiles = new System.Windows.Forms.ListBox();
			this.lbRemoteFiles = new System.Windows.Forms.ListBox();
			this.txtRemotePath = new System.Windows.Forms.TextBox();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.statusstrip_output = new System.Windows.Forms.ToolStripStatusLabel();
			this.ServerInfoItems.SuspendLayout();
			this.FileDisplayArea.Panel1.SuspendLayout();
			this.FileDisplayArea.Panel2.SuspendLayout();
			this.FileDisplayArea.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ServerInfoItems
			// 
			this.ServerInfoItems.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.ServerInfoItems.Controls.Add(this.txtPassword);
			this.ServerInfoItems.Controls.Add(this.lblConnectInfoOk);
			this.ServerInfoItems.Controls.Add(this.label3);
			this.ServerInfoItems.Controls.Add(this.label2);
			this.ServerInfoItems.Controls.Add(this.label1);
			this.ServerInfoItems.Controls.Add(this.txtUser);
			this.ServerInfoItems.Controls.Add(this.txtServer);
			this.ServerInfoItems.Location = new System.Drawing.Point(12, 12);
			this.ServerInfoItems.Name = "ServerInfoItems";
			this.ServerInfoItems.Size = new System.Drawing.Size(608, 53);
			this.ServerInfoItems.TabIndex = 0;
			this.ServerInfoItems.TabStop = false;
			this.ServerInfoItems.Text = "Server Info";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(434, 19);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(120, 20);
			this.txtPassword.TabIndex = 7;
			this.txtPassword.UseSystemPasswordChar = true;
			this.txtPassword.Leave += new System.EventHandler(this.txtPassword_Leave);
			// 
			// lblConnectInfoOk
			// 
			this.lblConnectInfoOk.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblConnectInfoOk.AutoSize = true;
			this.lblConnectInfoOk.Location = new System.Drawing.Point(580, 22);
			this.lblConnectInfoOk.Name = "lblConnectInfoOk";
			this.lblConnectInfoOk.Size = new System.Drawing.Size(22, 13);
			this.lblConnectInfoOk.TabIndex = 6;
			this.lblConnectInfoOk.Text = "     ";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(372, 22);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Password:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(179, 22);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(61, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "User name:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(41, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Server:";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(246, 19);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(120, 20);
			this.txtUser.TabIndex = 2;
			this.txtUser.Leave += new System.EventHandler(this.txtUser_Leave);
			// 
			// txtServer
			// 
			this.txtServer.Location = new System.Drawing.Point(53, 19);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(120, 20);
			this.txtServer.TabIndex = 1;
			this.txtServer.Leave += new System.EventHandler(this.txtServer_Leave);
			// 
			// FileDisplayArea
			// 
			this.FileDisplayArea.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.FileDisplayArea.Location = new System.Drawing.Point(12, 71);
			this.FileDisplayArea.Name = "FileDisplayArea";
			// 
			// FileDisplayArea.Panel1
			// 
			this.FileDisplayArea.Panel1.Controls.Add(this.txtLocalPath);
			this.FileDisplayArea.Panel1.Controls.Add(this.lbLocalFiles);
			// 
			// FileDisplayArea.Panel2
			// 
			this.FileDisplayArea.Panel2.Controls.Add(this.lbRemoteFiles);
			this.FileDisplayArea.Panel2.Controls.Add(this.txtRemotePath);
			this.FileDisplayArea.Size = new System.Drawing.Size(608, 210);
			this.FileDisplayArea.SplitterDistance = 298;
			this.FileDisplayArea.TabIndex = 1;
			// 
			// txtLocalPath
			// 
			this.txtLocalPath.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtLocalPath.Location = new System.Drawing.Point(3, 3);
			this.txtLocalPath.Name = "txtLocalPath";
			this.txtLocalPath.Size = new System.Drawing.Size(292, 20);
			this.txtLocalPath.TabIndex = 1;
			this.txtLocalPath.Enter += new System.EventHandler(this.txtLocalPath_Enter);
			this.txtLocalPath.Leave += new System.EventHandler(this.txtLocalPath_Leave);
			// 
			// lbLocalFiles
			// 
			this.lbLocalFiles.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lbLocalFiles.FormattingEnabled = true;
			this.lbLocalFiles.Location = new System.Drawing.Point(3, 29);
			this.lbLocalFiles.Name = "lbLocalFiles";
			this.lbLocalFiles.Size = new System.Drawing.Size(292, 173);
			this.lbLocalFiles.TabIndex = 0;
			this.lbLocalFiles.DoubleClick += new System.EventHandler(this.lbLocalFiles_DoubleClick);
			// 
			// lbRemoteFiles
			// 
			this.lbRemoteFiles.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lbRemoteFiles.FormattingEnabled = true;
			this.lbRemoteFiles.Location = new System.Drawing.Point(3, 29);
			this.lbRemoteFiles.Name = "lbRemoteFiles";
			this.lbRemoteFiles.Size = new System.Drawing.Size(300, 173);
			this.lbRemoteFiles.TabIndex = 1;
			this.lbRemoteFiles.DoubleClick += new System.EventHandler(this.lbRemoteFiles_DoubleClick);
			// 
			// txtRemotePath
			// 
			this.txtRemotePath.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtRemotePath.Location = new System.Drawing.Point(3, 3);
			this.txtRemotePath.Name = "txtRemotePath";
			this.txtRemotePath.Size = new System.Drawing.Size(300, 20);
			this.txtRemotePath.TabIndex = 0;
			this.txtRemotePath.Enter += new System.EventHandler(this.txtRemotePath_Enter);
			this.txtRemotePath.Leave += new System.EventHandler(this.txtRemotePath_Leave);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.statusstrip_output});
			this.statusStrip1.Location = new System.Drawing.Point(0, 292);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(632, 22);
			this.statusStrip1.TabIndex = 2;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// statusstrip_output
			// 
			this.statusstrip_output.Name = "statusstrip_output";
			this.statusstrip_output.Size = new System.Drawing.Size(0, 17);
			// 
			// FtpGui
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(632, 314);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.FileDisplayArea);
			this.Controls.Add(this.ServerInfoItems);
			this.KeyPreview = true;
			this.Name = "FtpGui";
			this.Text = "FTP GUI Client";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FtpGui_KeyDown);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FtpGui_KeyPress);
			this.ServerInfoItems.ResumeLayout(false);
			this.ServerInfoItems.PerformLayout();
			this.FileDisplayArea.Panel1.ResumeLayout(false);
			this.FileDisplayArea.Panel1.PerformLayout();
			this.FileDisplayArea.Panel2.ResumeLayout(false);
			this.FileDisplayArea.Panel2.PerformLayout();
			this.FileDisplayArea.ResumeLayout(false);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
