/*
 * Edits a device's XML pages so their I/O labels, buttons and indicators match this drive, keeps
 * message lists as base64 text in setupinf, moves grid rows by drag and drop, and copies the
 * focused tab's controls into sections of setupinf (DriveInfo, Options, Vars, RetainVars,
 * OtherBits). A drag runs in order: DgvMouseDown records fromIndex and dragRect, DgvMouseMove
 * starts the drag, and DgvDragDrop moves the row and then calls ResyncData. The sync helpers share
 * one upsert pattern: a missing section or value is created, and an existing value has its Content
 * overwritten. InputMapped and OutputMapped read the Local and RemoteMap sections, whose contents
 * are fields joined by char 127, the same separator ConcatString writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using inf;
using UiElements;
using Parsing;
using System.Security.Cryptography;
	
namespace SD3UserProgramEditor
{
	public partial class MainForm : Form
	{
		#region Local Members
		#region IO
		/// <summary>
		/// Every Page and DataStructure child is read through its Name attribute, so each must
		/// carry one or the lookup throws. For the three I/O pages, several labels are dropped and
		/// AddOnOutputs is replaced by two clones named OnBoardIo and AddOnIo. Header and column
		/// texts are set, and each Label, Button and BinaryIndicator goes to its own attribute
		/// setter. DataLinkDevice is repointed to DriveNameBox.Text when it contains TEMPLATE or
		/// DEFAULT in any case, or equals devname.
		/// </summary>
		void ModifyDevice(XmlNode node, string devname)
		{
			// The device node itself gets its attributes before any of its children are visited.
			SetDeviceAttributes(node);
			foreach (XmlNode n in node.ChildNodes)
			{
				switch(n.Name)
				{
					case "StandardPageContainer":
						foreach (XmlNode o in n.ChildNodes)
						{
							switch(o.Attributes["Name"].Value)
							{
								case "I/O Status":
								case "I/O Faults":
								case "I/O Control":
						
									// Collects the labels to detach from page o; they are removed
									// after the current label is handled, not during the index
									// scan.
									List<XmlNode> n2 = new List<XmlNode>();
									for (int i = 0; i < o.ChildNodes.Count; i++)
									{
										XmlNode n3 = o.ChildNodes[i];
										switch(n3.Name)
										{
											case "Label":
												switch (n3.Attributes["Name"].Value)
												{
													case "OnBoardInputs":
													case "OnBoardOutputs":
													case "AddOnInputs":
													case "OnCol3":
													case "OffCol3":
													case "OnCol4":
													case "OffCol4":
														// These labels are not kept on the rebuilt page.
														n2.Add(o.ChildNodes[i]);
														break;
													case "AddOnOutputs":
														// Each clone keeps every other attribute of
														// AddOnOutputs and only changes name, size (200 by
														// 32) and Y position 16. Both clones are appended at
														// the end of o, so the index scan reaches them
														// later, and the original is then queued for
														// removal.
														XmlNode n4 = n3.Clone();
														n4.Attributes["Name"].Value = "OnBoardIo";
														n4.Attributes["Width"].Value = "200";
														n4.Attributes["Height"].Value = "32";
														n4.Attributes["LocationY"].Value = "16";
														o.AppendChild(n4);
														n4 = n3.Clone();
														n4.Attributes["Name"].Value = "AddOnIo";
														n4.Attributes["Width"].Value = "200";
														n4.Attributes["Height"].Value = "32";
														n4.Attributes["LocationY"].Value = "16";
														o.AppendChild(n4);
														n2.Add(n3);
														break;
												}
												if (n2.Count > 0)
												{
													// Resetting i to -1 restarts the scan of o's children
													// at 0 after removals and appends, so later children
													// are still visited. Clones appended here carry the
													// names OnBoardIo and AddOnIo, so on the rescan they
													// are not in the removal list and are renamed, not
													// removed again.
													i = -1;
													foreach (XmlNode n5 in n2)
														o.RemoveChild(n5);
													n2.Clear();
												}
												// n3 still refers to the current label even if it
												// was just detached, so a removed label still passes
												// through the setters below without changing the
												// page. The renamed clones get their display text
												// here on the rescan.
												switch (n3.Attributes["Name"].Value)
												{
													case "OnCol1":
													case "OnCol2":
														n3.Attributes["Text"].Value = "ON";
														break;
													case "OffCol1":
													case "OffCol2":
														n3.Attributes["Text"].Value = "OFF";
														break;
													case "OnBoardIo":
														n3.Attributes["Text"].Value = "On-Board I/O";
														break;
													case "AddOnIo":
														n3.Attributes["Text"].Value = "Add-On I/O";
														break;
												}
												SetIoLabelAttributes(n3);
												SetIoLabelText(n3);
												break;
											case "Button":
												SetIoButtonAttributes(n3);
												break;
											case "BinaryIndicator":
												SetIoIndicatorAttributes(n3);
												break;
										}
										// Concatenating with string.Empty turns a missing
										// attribute into an empty string, so ToUpper cannot fail.
										// For example, "Template Drive" or "default" is replaced
										// by the drive name, while a device with another name
										// keeps its link.
										string s2 = string.Empty + n3?.Attributes?["DataLinkDevice"]?.Value;
										if (s2.ToUpper().Contains("TEMPLATE") || s2.ToUpper().Contains("DEFAULT") || s2 == devname)
										{
											n3.Attributes["DataLinkDevice"].Value = DriveNameBox.Text;
										}
									}
									break;
							}
						}
						break;
					case "DataStructureContainer":
						foreach (XmlNode o in n.ChildNodes)
						{
							switch(o.Attributes["Name"].Value)
							{
								// Each row of the six digital input and output tables gets its own
								// description.
								case "DI":
								case "DI_ForceOn":
								case "DI_ForceOff":
								case "DO":
								case "DO_ForceOn":
								case "DO_ForceOff":
									foreach (XmlNode n2 in o.ChildNodes)
									{
										SetIoTableDescription(n2);
									}
									break;
								// The retain variable container is passed whole, not row by row.
								case "UserRetainVars":
									SetRetainVarDescriptions(o);
									break;
							}
						}
						break;
				}
			}
		}
		#endregion
		#region Message Files
		/// <summary>
		/// Joins the parts with char 127 between them. ("int","5") gives "int", char 127, "5"; one
		/// part is returned as is; a null or empty array gives an empty string.
		/// </summary>
		string ConcatString(params string[] s)
		{
			string s2 = string.Empty;
			if ((s != null) && (s.Length > 0))
			{
				s2 += s[0];
				for (int i = 1; i < s.Length; i++)
				{
					s2 += ((char)127).ToString() + s[i];
				}
			}
			return s2;
		}
		/// <summary>
		/// Builds one text from column 1 of every row, each followed by "\n", then stores it UTF-8
		/// and base64 encoded under name in the Messages section, creating the section and value
		/// when absent. Every row's column 1 must hold a value, since ToString is called on it.
		/// </summary>
		void SaveMessageFile(string name, DataGridView dgv)
		{
			string s3 = string.Empty;
			for (int i = 0; i < dgv.Rows.Count; i++)
			{
				s3 += dgv.Rows[i].Cells[1].Value.ToString() + "\n";
			}
			Inf.Section s;
			if (!setupinf.TryGetSection("Messages", out s))
			{
				s = new Inf.Section("Messages");
				setupinf.Sections.Add(s);
			}
			Inf.Value i2;
			if (!s.TryGetValue(name, out i2))
			{
				i2 = new Inf.Value(name, string.Empty);
				s.Items.Add(i2);
			}
			i2.Content = Convert.ToBase64String(Encoding.UTF8.GetBytes(s3));
		}
		/// <summary>
		/// Appends count rows numbered from offset in column 0 and fills column 1 from the stored
		/// lines, using "Spare" once they run out or when nothing is stored. Rows are addressed by
		/// i from 0, so the grid is expected to start empty. For count 3, offset 100 and two stored
		/// lines, it shows 100, 101 and 102 with line one, line two and Spare.
		/// </summary>
		void LoadMessageFile(string name, DataGridView dgv, int count, int offset)
		{
			Inf.Section s;
			Inf.Value i2;
			if ((setupinf != null) && setupinf.TryGetSection("Messages", out s) && s.TryGetValue(name, out i2))
			{
				using (MemoryStream m = new MemoryStream())
				{
					// Writer and reader share one memory stream; the decoded text is written and
					// flushed, then the position goes back to 0 so ReadLine splits it at the "\n"
					// separators that SaveMessageFile wrote.
					StreamWriter w = new StreamWriter(m);
					StreamReader r = new StreamReader(m);
					string s3 = string.Empty;
					s3 = i2.Content;
					// Convert.FromBase64String needs a length that is a multiple of 4, so stripped
					// padding is restored; a 10-character string gets two '=' to make 12.
					while (s3.Length % 4 != 0) { s3 += "="; }
					w.Write(Encoding.UTF8.GetString(Convert.FromBase64String(s3)));
					w.Flush();
					m.Position = 0;
					for (int i = 0; i < count; i++)
					{
						dgv.Rows.Add(new DataGridViewRow());
						dgv.Rows[i].Cells[0].Value = (i + offset).ToString();
						if (!r.EndOfStream)
						{
							string s1 = r.ReadLine();
							dgv.Rows[i].Cells[1].Value = s1;
						}
						else
						{
							dgv.Rows[i].Cells[1].Value = "Spare";
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					dgv.Rows.Add(new DataGridViewRow());
					dgv.Rows[i].Cells[0].Value = (i + offset).ToString();
					dgv.Rows[i].Cells[1].Value = "Spare";
				}
			}
		}
		#endregion
		#region Drag Drop
		/// <summary>
		/// Uses fromIndex recorded by DgvMouseDown as the source row. ResyncData runs even when the
		/// effect is not Move.
		/// </summary>
		private void DgvDragDrop(object sender, DragEventArgs e)
		{
			DataGridView dgv = (DataGridView)sender;
			Point clientPoint = dgv.PointToClient(new Point(e.X, e.Y));
			dragIndex = dgv.HitTest(clientPoint.X, clientPoint.Y).RowIndex;
			// Dropping below the last row targets the end of the grid.
			if (dragIndex < 0) dragIndex = dgv.Rows.Count;
			if (e.Effect == DragDropEffects.Move)
			{
				try
				{
					DataGridViewRow rowToMove = e.Data.GetData(typeof(DataGridViewRow)) as DataGridViewRow;
					// The source row is removed before the insert, so dragIndex is clamped against
					// the shorter row count. An exception from the move is swallowed.
					dgv.Rows.RemoveAt(fromIndex);
					// Example: with 5 rows, dropping row 1 on empty space gives dragIndex 5; after
					// the removal 4 rows remain and the row goes in at index 3, ahead of the last
					// row.
					dgv.Rows.Insert((dragIndex > dgv.Rows.Count-1) ? dgv.Rows.Count-1 : dragIndex, rowToMove);
				}
				catch (Exception)
				{}
			}
			ResyncData();
		}
		/// <summary>
		/// Every drag over the grid is offered as a move, which DgvDragDrop requires before it
		/// changes rows.
		/// </summary>
		private void DgvDragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}
		/// <summary>
		/// A press on a row sets a rectangle of the system drag size centred on the pointer. A
		/// press outside any row clears it, so DgvMouseMove starts no drag.
		/// </summary>
		private void DgvMouseDown(object sender, MouseEventArgs e)
		{
			DataGridView dgv = (DataGridView)sender;
			fromIndex = dgv.HitTest(e.X, e.Y).RowIndex;
			if (fromIndex > -1)
			{
				Size dragSize = SystemInformation.DragSize;
				dragRect = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
			}
			else
				dragRect = Rectangle.Empty;
		}
		/// <summary>
		/// The drag starts only while the left button is held and the pointer has left dragRect.
		/// The row object is the drag data that DgvDragDrop reads back as a DataGridViewRow.
		/// </summary>
		private void DgvMouseMove(object sender, MouseEventArgs e)
		{
			DataGridView dgv = (DataGridView)sender;
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				if (dragRect != Rectangle.Empty && !dragRect.Contains(e.X, e.Y))
				{
					dgv.DoDragDrop(dgv.Rows[fromIndex], DragDropEffects.Move);
				}
			}
		}
		#endregion
		#region Error Handling
		/// <summary>
		/// The warning box appears only while ShowInvalidDataMessage is true, and this handler then
		/// clears the flag, so later bad cells add no more boxes. Each bad cell is emptied, its row
		/// is coloured yellow as the mark, and the exception is suppressed.
		/// </summary>
		private void DgvDataErrorDefaultHandler(object sender, DataGridViewDataErrorEventArgs e)
		{
			if (ShowInvalidDataMessage)
			{
				MessageBox.Show("Project contains invalid data.\n\nCheck all tabs and verify data content is correct.\n\nInvalid entries will be marked.", "Invalid data detected", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				ShowInvalidDataMessage = false;
			}
			DataGridView dgv = (DataGridView)sender;
			dgv.Rows[e.RowIndex].Cells[e.ColumnIndex] .Value = string.Empty;
			dgv.Rows[e.RowIndex].Cells[e.ColumnIndex] .ErrorText = string.Empty;
			dgv.Rows[e.RowIndex].DefaultCellStyle .BackColor = Color.Yellow;
			e.ThrowException = false;
		}
		#endregion
		#region UI
		/// <summary>
		/// Setting SelectedText replaces the current selection with s, or inserts s at the caret
		/// when nothing is selected.
		/// </summary>
		void InsertText(RichTextBox t, string s)
		{
			int i = t .SelectionStart;
			int j = t .SelectionLength;
			if (i < 0) { i = 0; }
			if (j < 0) { j = 0; }
			t .SelectedText = s;
		}
		#endregion
		#region Data Sync
		/// <summary>
		/// Only a tab that holds keyboard focus is synced. The two chains are separate, so one tab
		/// from each can be synced in one call; tabs with empty bodies write nothing.
		/// </summary>
		void ResyncData()
		{
			if (DriveInfoTab .ContainsFocus) { SyncDriveInfo(); }
			else if (ConfigOptionsTab .ContainsFocus) { SyncOptions(); }
			else if (ProjectVarListEditorTab .ContainsFocus) { SyncVars(); }
			if (RetainVarListEditorTab .ContainsFocus) { SyncRetainVars(); }
			else if (RemoteConnectionConfigTab .ContainsFocus) { }
			else if (LocalIoMappingTab .ContainsFocus) { }
			else if (RemoteIoMappingTab .ContainsFocus) { }
			else if (LogicalAssignmentEditorTab .ContainsFocus) { SyncOtherBits(); }
			else if (SequenceEditorTab .ContainsFocus) { }
		}
		void SyncDriveInfo()
		{
			SetDriveInfoIP(IpAddressBox.Text);
			SetDriveInfoSubnet(SubnetMaskBox.Text);
			SetDriveInfoGateway(GatewayAddressBox.Text);
			SetDriveInfoName(DriveNameBox.Text);
			int u, v1, v, w;
			if (!int.TryParse(txtVerA .Text, out u)) { u = 0; }
			if (!int.TryParse(UserRevMajorBox .Text, out v1)) { v1 = 0; }
			if (!int.TryParse(UserRevMinorBox .Text, out v)) { v = 0; }
			if (!int.TryParse(FileUpdateCounterBox .Text, out w)) { w = 0; }
			SetDriveInfoVersion(u.ToString() + "." + v1.ToString() + "." + v.ToString() + "." + w.ToString());
		}
		/// <summary>
		/// Upserts into the DriveInfo section: creates the section or the value when missing,
		/// otherwise overwrites the value's content.
		/// </summary>
		void SetDriveInfoValue(string item, string value)
		{
			Inf.Section s;
			if (!setupinf.TryGetSection("DriveInfo", out s))
			{
				s = new Inf.Section("DriveInfo");
				setupinf.Sections.Add(s);
			}
			Inf.Value v;
			if (!s.TryGetValue(item, out v))
			{
				v = new Inf.Value(item, value);
				s.Items.Add(v);
			}
			else
			{
				v.Content = value;
			}
		}
		void SetDriveInfoIP(string s) { SetDriveInfoValue("ip", s); }
		void SetDriveInfoSubnet(string s) { SetDriveInfoValue("subnet", s); }
		void SetDriveInfoGateway(string s) { SetDriveInfoValue("gateway", s); }
		void SetDriveInfoPort(string s) { SetDriveInfoValue("port", s); }
		void SetDriveInfoName(string s) { SetDriveInfoValue("name", s); }
		void SetDriveInfoVersion(string s) { SetDriveInfoValue("ver", s); }
		/// <summary>
		/// Seven options are always written as true whatever the form shows: EnableFloat,
		/// EnableAnalogLift, EnableImpulseLimiting, EnablePayoutMode, EnableSlowZone,
		/// EnableRunStopLog and EnableWarningLog. The rest come from check boxes.
		/// </summary>
		void SyncOptions()
		{
			SetOptionEnableFloat(true);
			SetOptionLiftBelowFloat(LiftBelowFloat .Checked);
			SetOptionEnableActiveDampening(EnableActiveDampening .Checked);
			SetOptionEnableAnalogLift(true);
			SetOptionEnableAnalogTrigger(EnableAnalogTrigger .Checked);
			SetOptionEnableImpulseLimiting(true);
			SetOptionEnablePolynomialCorrection(EnablePolynomialCorrection .Checked);
			SetOptionNotchFilter(EnableNotchFilter .Checked);
			SetOptionAutotune(EnableAutotune .Checked);
			SetOptionEnablePayoutMode(true);
			SetOptionEnableHeartbeat(EnableHeartbeat .Checked);
			SetOptionEnableSlowZone(true);
			SetOptionEnableFwdWarning(EnableFwdWarning .Checked);
			SetOptionEnableRvsWarning(EnableRvsWarning .Checked);
			SetOptionEnableRunStopLog(true);
			SetOptionEnableWarningLog(true);
			SetOptionEnableMessageLog(EnableMessageLog .Checked);
			SetOptionAccelerometer(EnableAccelerometer .Checked);
			SetOptionFloatLcAlwaysConnected(FloatLcAlwaysConnected .Checked);
			SetOptionLiftLcAlwaysConnected(LiftLcAlwaysConnected .Checked);
			SetOptionManualModeOnly(ManualModeOnly.Checked);
			SetOptionRealtimeModbus(RealtimeModbus.Checked);
			SetOptionSecondFloatLc(EnableSecondFloatLc.Checked);
		}
		/// <summary>
		/// Same upsert as SetDriveInfoValue, applied to the Options section.
		/// </summary>
		void SetOptionValue(string item, string value)
		{
			Inf.Section s;
			if (!setupinf.TryGetSection("Options", out s))
			{
				s = new Inf.Section("Options");
				setupinf.Sections.Add(s);
			}
			Inf.Value v;
			if (!s.TryGetValue(item, out v))
			{
				v = new Inf.Value(item, value);
				s.Items.Add(v);
			}
			else
			{
				v.Content = value;
			}
		}
		void SetOptionEnableFloat(bool b) { SetOptionValue("EnableFloat", Parsing.TextParsing .B2S(b)); }
		void SetOptionLiftBelowFloat(bool b) { SetOptionValue("LiftBelowFloat", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableActiveDampening(bool b) { SetOptionValue("EnableActiveDampening", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableAnalogLift(bool b) { SetOptionValue("EnableAnalogLift", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableAnalogTrigger(bool b) { SetOptionValue("EnableAnalogTrigger", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableImpulseLimiting(bool b) { SetOptionValue("EnableImpulseLimiting", Parsing.TextParsing .B2S(b)); }
		/// <summary>
		/// Polynomial correction is stored under the short key "Poly", not under its method's name.
		/// </summary>
		void SetOptionEnablePolynomialCorrection(bool b) { SetOptionValue("Poly", Parsing.TextParsing .B2S(b)); }
		void SetOptionNotchFilter(bool b) { SetOptionValue("NotchFilter", Parsing.TextParsing .B2S(b)); }
		void SetOptionAutotune(bool b) { SetOptionValue("Autotune", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnablePayoutMode(bool b) { SetOptionValue("EnablePayoutMode", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableHeartbeat(bool b) { SetOptionValue("EnableHeartbeat", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableSlowZone(bool b) { SetOptionValue("EnableSlowZone", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableFwdWarning(bool b) { SetOptionValue("EnableFwdWarning", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableRvsWarning(bool b) { SetOptionValue("EnableRvsWarning", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableRunStopLog(bool b) { SetOptionValue("EnableRunStopLog", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableWarningLog(bool b) { SetOptionValue("EnableWarningLog", Parsing.TextParsing .B2S(b)); }
		void SetOptionEnableMessageLog(bool b) { SetOptionValue("EnableMessageLog", Parsing.TextParsing .B2S(b)); }
		void SetOptionAccelerometer(bool b) { SetOptionValue("Accelerometer", Parsing.TextParsing .B2S(b)); }
		void SetOptionFloatLcAlwaysConnected(bool b) { SetOptionValue("FloatLcAlwaysConnected", Parsing.TextParsing .B2S(b)); }
		void SetOptionLiftLcAlwaysConnected(bool b) { SetOptionValue("LiftLcAlwaysConnected", Parsing.TextParsing .B2S(b)); }
		void SetOptionManualModeOnly(bool b) { SetOptionValue("ManualModeOnly", Parsing.TextParsing .B2S(b)); }
		void SetOptionRealtimeModbus(bool b) { SetOptionValue("RealtimeModbus", Parsing.TextParsing .B2S(b)); }
		void SetOptionSecondFloatLc(bool b) { SetOptionValue("SecondFloatLc", Parsing.TextParsing .B2S(b)); }

		/// <summary>
		/// Rebuilds Vars in grid order. The first pass gathers each named row's existing value, or
		/// a new empty one. Clearing and re-adding then drops names no longer in the grid, and the
		/// second pass writes the type and initial value. The grid's last row and rows with an
		/// empty name are left out, and a name repeated in the grid yields two entries.
		/// </summary>
		void SyncVars()
		{
			List<Inf.Value> l = new List<Inf.Value>();
			Inf.Section s;
			if (!setupinf.TryGetSection("Vars", out s))
			{
				s = new Inf.Section("Vars");
				setupinf.Sections.Add(s);
			}
			for (int i = 0; i < ProjectVariables.Rows.Count - 1; i++)
			{
				DataGridViewRow r = ProjectVariables.Rows[i];
				string name = r.Cells[0].Value?.ToString() ?? string.Empty;
				if (name != string.Empty)
				{
					l .Add(GetVarsValue(name));
				}
			}
			s .Items.Clear();
			s .Items.AddRange(l .ToArray());
			for (int i = 0; i < ProjectVariables.Rows.Count - 1; i++)
			{
				DataGridViewRow r = ProjectVariables.Rows[i];
				string name = r.Cells[0].Value?.ToString() ?? string.Empty;
				if (name != string.Empty)
				{
					// A missing type defaults to "bool" and a missing value to empty, so a row
					// Speed, int, 5 stores "int", char 127, "5".
					SetVarsValue(name, ConcatString(new string[] { r.Cells[1].Value?.ToString() ?? "bool", r.Cells[2].Value?.ToString() ?? string.Empty }));
				}
			}
		}
		void SetVarsValue(string item, string value)
		{
			Inf.Section s;
			if (!setupinf.TryGetSection("Vars", out s))
			{
				s = new Inf.Section("Vars");
				setupinf.Sections.Add(s);
			}
			Inf.Value v;
			if (!s.TryGetValue(item, out v))
			{
				v = new Inf.Value(item, value);
				s.Items.Add(v);
			}
			else
			{
				v.Content = value;
			}
		}
		/// <summary>
		/// Returns the stored value, or a new empty one that is not added to the section; SyncVars
		/// adds it. The Vars section is created as a side effect when absent.
		/// </summary>
		Inf.Value GetVarsValue(string item)
		{
			Inf.Section s;
			if (!setupinf.TryGetSection("Vars", out s))
			{
				s = new Inf.Section("Vars");
				setupinf.Sections.Add(s);
			}
			Inf.Value v;
			if (!s.TryGetValue(item, out v))
			{
				v = new Inf.Value(item, string.Empty);
			}
			return v;
		}
		
		/// <summary>
		/// Same rebuild as SyncVars for RetainVars, with column 1 stored as plain text instead of
		/// joined fields.
		/// </summary>
		void SyncRetainVars()
		{
			List<Inf.Value> l = new List<Inf.Value>();
			Inf.Section s;
			if (!setupinf.TryGetSection("RetainVars", out s))
			{
				s = new Inf.Section("RetainVars");
				setupinf.Sections.Add(s);
			}
			for (int i = 0; i < RetainVarEditor.Rows.Count - 1; i++)
			{
				DataGridViewRow r = RetainVarEditor.Rows[i];
				string name = r.Cells[0].Value?.ToString() ?? string.Empty;
				if (name != string.Empty)
				{
					l .Add(GetRetainVarsValue(name));
				}
			}
			s .Items.Clear();
			s .Items.AddRange(l .ToArray());
			for (int i = 0; i < RetainVarEditor.Rows.Count - 1; i++)
			{
				DataGridViewRow r = RetainVarEditor.Rows[i];
				string name = r.Cells[0].Value?.ToString() ?? string.Empty;
				if (name != string.Empty)
				{
					SetRetainVarsValue(name, r.Cells[1].Value?.ToString() ?? string.Empty);
				}
			}
		}
		void SetRetainVarsValue(string item, string value)
		{
			Inf.Section s;
			if (!setupinf.TryGetSection("RetainVars", out s))
			{
				s = new Inf.Section("RetainVars");
				setupinf.Sections.Add(s);
			}
			Inf.Value v;
			if (!s.TryGetValue(item, out v))
			{
				v = new Inf.Value(item, value);
				s.Items.Add(v);
			}
			else
			{
				v.Content = value;
			}
		}
		/// <summary>
		/// Returns the stored retain value or a new unattached one, creating RetainVars if needed.
		/// </summary>
		Inf.Value GetRetainVarsValue(string item)
		{
			Inf.Section s;
			if (!setupinf.TryGetSection("RetainVars", out s))
			{
				s = new Inf.Section("RetainVars");
				setupinf.Sections.Add(s);
			}
			Inf.Value v;
			if (!s.TryGetValue(item, out v))
			{
				v = new Inf.Value(item, string.Empty);
			}
			return v;
		}
		
		/// <summary>
		/// Same rebuild for OtherBits from the logical assignment grid, with column 1 stored as
		/// plain text.
		/// </summary>
		void SyncOtherBits()
		{
			List<Inf.Value> l = new List<Inf.Value>();
			Inf.Section s;
			if (!setupinf.TryGetSection("OtherBits", out s))
			{
				s = new Inf.Section("OtherBits");
				setupinf.Sections.Add(s);
			}
			for (int i = 0; i < LogicalAssignmentEditor.Rows.Count - 1; i++)
			{
				DataGridViewRow r = LogicalAssignmentEditor.Rows[i];
				string name = r.Cells[0].Value?.ToString() ?? string.Empty;
				if (name != string.Empty)
				{
					l .Add(GetOtherBitsValue(name));
				}
			}
			s .Items.Clear();
			s .Items.AddRange(l .ToArray());
			for (int i = 0; i < LogicalAssignmentEditor.Rows.Count - 1; i++)
			{
				DataGridViewRow r = LogicalAssignmentEditor.Rows[i];
				string name = r.Cells[0].Value?.ToString() ?? string.Empty;
				if (name != string.Empty)
				{
					SetOtherBitsValue(name, r.Cells[1].Value?.ToString() ?? string.Empty);
				}
			}
		}
		void SetOtherBitsValue(string item, string value)
		{
			Inf.Section s;
			if (!setupinf.TryGetSection("OtherBits", out s))
			{
				s = new Inf.Section("OtherBits");
				setupinf.Sections.Add(s);
			}
			Inf.Value v;
			if (!s.TryGetValue(item, out v))
			{
				v = new Inf.Value(item, value);
				s.Items.Add(v);
			}
			else
			{
				v.Content = value;
			}
		}
		/// <summary>
		/// Returns the stored OtherBits value or a new unattached one, creating the section if
		/// needed.
		/// </summary>
		Inf.Value GetOtherBitsValue(string item)
		{
			Inf.Section s;
			if (!setupinf.TryGetSection("OtherBits", out s))
			{
				s = new Inf.Section("OtherBits");
				setupinf.Sections.Add(s);
			}
			Inf.Value v;
			if (!s.TryGetValue(item, out v))
			{
				v = new Inf.Value(item, string.Empty);
			}
			return v;
		}

		/// <summary>
		/// True when a Local item's first field is "In" and its second field equals name, when any
		/// field of a RemoteMap item whose name ends in ".I" equals name, or when CParsing finds
		/// name assigned in the other code editor's code. For example, a Local item In, StartPB
		/// matches "StartPB". Matching is exact and case-sensitive.
		/// </summary>
		bool InputMapped(string name)
		{
			// check any standard mapping
			Inf.Section s;
			if (setupinf.TryGetSection("Local", out s))
			{
				for (int i = 0; i < s.Items.Count; i++)
				{
					string[] s2 = s.Items[i].Content.Split('\x7f');
					if (s2.Length > 1)
					{
						if (s2[0] == "In")
						{
							if (s2[1] == name)
							{
								return true;
							}
						}
					}
				}
			}

			// check any remote mapping
			if (setupinf.TryGetSection("RemoteMap", out s))
			{
				for (int i = 0; i < s.Items.Count; i++)
				{
					if (s.Items[i].Name.EndsWith(".I"))
					{
						string[] s2 = s.Items[i].Content.Split('\x7f');
						foreach (string s3 in s2)
						{
							if (s3 == name)
							{
								return true;
							}
						}
					}
				}
			}

			string c = OtherCodeEditor.Code;

			if (CParsing.IsAssignedInCode(c, name)) { return true; }

			return false;
		}
		/// <summary>
		/// Mirrors InputMapped with "Out" and ".O", but does not look in the code editor, so only
		/// the Local and RemoteMap sections count.
		/// </summary>
		bool OutputMapped(string name)
		{
			// check any standard mapping
			Inf.Section s;
			if (setupinf.TryGetSection("Local", out s))
			{
				for (int i = 0; i < s.Items.Count; i++)
				{
					string[] s2 = s.Items[i].Content.Split('\x7f');
					if (s2.Length > 1)
					{
						if (s2[0] == "Out")
						{
							if (s2[1] == name)
							{
								return true;
							}
						}
					}
				}
			}

			// check any remote mapping
			if (setupinf.TryGetSection("RemoteMap", out s))
			{
				for (int i = 0; i < s.Items.Count; i++)
				{
					if (s.Items[i].Name.EndsWith(".O"))
					{
						string[] s2 = s.Items[i].Content.Split('\x7f');
						foreach (string s3 in s2)
						{
							if (s3 == name)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}
		#endregion
		#endregion
	}
}
