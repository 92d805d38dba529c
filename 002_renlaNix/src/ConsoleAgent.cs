using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using cyvilixXMLAgent;

namespace renlaNix
{
    public static class ConsoleAgent
    {
        /// <summary>
        /// These two colours are public static fields, so any caller can change them for the whole
        /// process. Nothing in this class reads them itself.
        /// </summary>
        public static ConsoleColor  ComponentConfigurationHeaderTextColor = ConsoleColor.White,
                                    ComponentConfigurationHeaderBackgroundColor = ConsoleColor.DarkRed;

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

        /// <summary>
        /// The colours are set only for this one write and are reset straight after. Without that,
        /// they would carry over into every later Console.Write. The background defaults to black,
        /// so a caller that passes only a text colour still gets a known background.
        /// </summary>
        public static void Write(string value, ConsoleColor TextColor, ConsoleColor BackgroundColor = ConsoleColor.Black)
        {
            Console.BackgroundColor = BackgroundColor;
            Console.ForegroundColor = TextColor;
            Console.Write(value);
            Console.ResetColor();
        }
        /// <summary>
        /// This works like Write, but it ends the line before the colours are reset.
        /// </summary>
        public static void WriteLine(string value, ConsoleColor TextColor, ConsoleColor BackgroundColor = ConsoleColor.Black)
        {
            Console.BackgroundColor = BackgroundColor;
            Console.ForegroundColor = TextColor;
            Console.WriteLine(value);
            Console.ResetColor();
        }

        /// <summary>
        /// The header is centred by padding both sides with spaces up to the full window width, so
        /// the background colour fills the whole row. Any odd leftover space goes to the right.
        /// Example: width 80 and header length 11 give pad1 = 69 / 2 = 34 and pad2 = 69 - 34 = 35.
        /// If the header is wider than the window, both pads are negative, no padding is added, and
        /// the header is written as is.
        /// </summary>
        public static void PrintCenteredRowText(string HeaderText, ConsoleColor TextColor, ConsoleColor BackgroundColor)
        {
            int pad1 = (Console.WindowWidth - HeaderText.Length) / 2;
            int pad2 = (Console.WindowWidth - HeaderText.Length) - pad1;
            string formattedText = "";
            for (int p = 0; p < pad1; p++)
            {
                formattedText += " ";
            }
            formattedText += HeaderText;
            for (int p = 0; p < pad2; p++)
            {
                formattedText += " ";
            }
            // This is Write, not WriteLine. A row that exactly fills the window width wraps by
            // itself, and a further newline would leave a blank line.
            ConsoleAgent.Write(formattedText, TextColor, BackgroundColor);
        }

        /// <summary>
        /// This draws two rows of two-space cells, so each cell is roughly square. Row 0 puts
        /// Color1 on even cells, and row 1 puts Color1 on odd cells, which shifts the pattern by
        /// one cell per row. Example: an 80-column window gives 40 cells of 2 characters per row,
        /// which is exactly 80 characters.
        /// </summary>
        public static void PrintCheckeredRow(ConsoleColor Color1, ConsoleColor Color2)
        {
            for (int r = 0; r < 2; r++)
            {
                for (int j = 0; j < Console.WindowWidth / 2; j++)
                {
                    // This is true when the cell parity matches the row parity. For example, it
                    // holds at j = 0 in row 0 and at j = 1 in row 1.
                    if (j % 2 == (r % 2 == 0 ? 0 : 1))
                    {
                        ConsoleAgent.Write("  ", Color1, Color1);
                    }
                    else
                    {
                        ConsoleAgent.Write("  ", Color2, Color2);
                    }
                }
            }
        }
        public static void MaximizeWindow()
        {
            // The window handle comes from the current process, so this acts on the window that
            // belongs to this program.
            Process p = Process.GetCurrentProcess();
            ShowWindow(p.MainWindowHandle, 3); //SW_MAXIMIZE = 3
        }

    }

    /// <summary>
    /// One choice in a menu. Tag is the text the user types to pick it, and Description is the text
    /// shown beside it.
    /// </summary>
    public class SelectionOption
    {
        public string   Tag,
                        Description;

        public SelectionOption(string Tag, string Description)
        {
            this.Tag = Tag;
            this.Description = Description;
        }
    }
    /// <summary>
    /// Holds one prompt and how to answer it. The answer is either a free-text entry, when Options
    /// is empty, or a pick from Options. The answer is stored in SelectedOption and can be checked
    /// against a VerificationCriteria before it is accepted.
    /// </summary>
    public class SelectionOptionCollection
    {
        public string   Prompt;
        public List<SelectionOption> Options = new List<SelectionOption>();

        /// <summary>
        /// The property is computed from Prompt on every read, so it follows any later change to
        /// Prompt.
        /// </summary>
        public string   XMLAttributeName { get { return XMLAgent.GenerateXMLSafeName(Prompt); } }
        /// <summary>
        /// This returns an empty string rather than null when nothing is selected, so callers and
        /// VerifyInput always get a string.
        /// </summary>
        public string   SelectedTag { get { return (SelectedOption==null ? "" : SelectedOption.Tag); } }
        public SelectionOption SelectedOption = null;
        /// <summary>
        /// This text is typed into the console as the default answer before the user is asked to
        /// read input. An empty string means nothing is pre-typed.
        /// </summary>
        public string   SuggestedInput = "";
        
        /// <summary>
        /// These criteria are checked by VerifyInput. Each failing check prints a red message and
        /// rejects the input.
        /// </summary>
        public enum VerificationCriteria
        {
            None,
            NotEmptyString,
            DirectoryExists,
            DirectoryExistsAndIsEmpty,
            DirectoryExistsAndHasContents,
            DirectoryExistsAndAccessibleToServer,
            FileExists,
            FileDoesNotExist,
            PDFFileDoesNotExist,
            Integer,
            Double,
            IPAddress
        };
        /// <summary>
        /// The criteria and argument are kept on the object, so the parameterless
        /// GetOptionSelection and SetSelectionFromSuggestion reuse whatever was set last. Before
        /// anything is set, the criteria are None and every input passes.
        /// </summary>
        private VerificationCriteria Verification = VerificationCriteria.None;
        private string VerificationArgument = "";
        /*
         * DirectoryExistsAndIsEmpty                      @input                  Verifies that the directory @input exists and is empty.
         * DirectoryExistsAndHasContents                  @input                  Verifies that the directory @input exists and is not empty. If verification argument is specified, there is a .xxx file in the directory, where .xxx is the verification argument.
         * DirectoryExistsAndAccessibleToServer           @input                  Verifies that the directory @input exists and is located on the logical or network drives of the server.
         * FileExists				                      @input                  Verifies that the file @input exists. If verification argument is specified, file @input has .xxx extension, where .xxx is the verification argument
         * FileDoesNotExist			                      @input                  Verifies that the file @input does not yet exist. If verification argument is specified, file @input has .xxx extension, where .xxx is the verification argument
         */
        public SelectionOptionCollection(string Prompt)
        {
            this.Prompt = Prompt;
        }
        public SelectionOptionCollection(string Prompt, string SuggestedInput)
        {
            this.Prompt = Prompt;
            this.SuggestedInput = SuggestedInput;
        }
        /// <summary>
        /// The new collection adds itself to the given list, so the caller does not need a separate
        /// Add. The list keeps a reference to this object, so selections made later can be seen
        /// through it.
        /// </summary>
        public SelectionOptionCollection(List<SelectionOptionCollection> CollectionList, string Prompt)
        {
            CollectionList.Add(this);
            this.Prompt = Prompt;
        }
        public SelectionOptionCollection(List<SelectionOptionCollection> CollectionList, string Prompt, string SuggestedInput)
        {
            CollectionList.Add(this);
            this.Prompt = Prompt;
            this.SuggestedInput = SuggestedInput;
        }
        /// <summary>
        /// This sets an answer without asking the user. With no options, the suggestion is checked
        /// against the current criteria. If the check passes, the suggestion becomes a manual-input
        /// selection; if it fails, the check prints its error and the selection becomes null. With
        /// options, the tag must match the suggestion exactly, including case, or the selection
        /// becomes null.
        /// </summary>
        public void SetSelectionFromSuggestion()
        {
            if(Options.Count == 0)
            {
                this.SelectedOption = (VerifyInput(this.SuggestedInput) ? new SelectionOption(this.SuggestedInput, "MANUAL_INPUT") : null);
            }
            else
            {
                this.SelectedOption = Options.Find(O => O.Tag == this.SuggestedInput);
            }
        }
        /// <summary>
        /// Setting criteria does not check the current selection again. The new criteria only take
        /// effect at the next VerifyInput call.
        /// </summary>
        public void SetVerificationCriteria(VerificationCriteria Verification, string VerificationArgument)
        {
            this.Verification = Verification;
            this.VerificationArgument = VerificationArgument;
        }
        public void SetVerificationCriteria(VerificationCriteria Verification)
        {
            this.SetVerificationCriteria(Verification, "");
        }
        /// <summary>
        /// This stores the criteria, then keeps asking until VerifyInput accepts the SelectedTag.
        /// Each rejected answer prints its reason, and the user is asked again.
        /// </summary>
        public string GetOptionSelection(VerificationCriteria Verification, string VerificationArgument)
        {
            this.SetVerificationCriteria(Verification, VerificationArgument);
            do
            {
                this.GetOptionSelection_NoVerification();
            }
            while (!VerifyInput(this.SelectedTag));

            return this.SelectedTag;
        }
        public string GetOptionSelection(VerificationCriteria Verification)
        {
            this.SetVerificationCriteria(Verification);
            return this.GetOptionSelection(Verification, "");
        }
        /// <summary>
        /// This reuses the criteria stored earlier. For example, a collection prepared with
        /// SetVerificationCriteria(FileExists, ".xml") is asked with that check.
        /// </summary>
        public string GetOptionSelection()
        {
            return this.GetOptionSelection(this.Verification, this.VerificationArgument);
        }
        /// <summary>
        /// This chooses how to ask from the number of options. None means free text, one means it
        /// is taken without asking, and several means a menu. Nothing here checks the answer;
        /// callers that need a valid value go through GetOptionSelection.
        /// </summary>
        private void GetOptionSelection_NoVerification()
        {
            if (Options.Count == 0)
            {
                Console.Write(Prompt + ": ");
                // The typed answer is shown in yellow until ResetColor runs after ReadLine.
                Console.BackgroundColor = ConsoleColor.Black;
                Console.ForegroundColor = ConsoleColor.Yellow;
                string Selection;
                if (!string.IsNullOrEmpty(SuggestedInput))
                {
                    string sendInput = SuggestedInput;
                    // SendKeys types the suggestion into the console input as keystrokes, so the
                    // user can edit it or accept it with Enter, and ReadLine then returns the
                    // edited line. When CapsLock is on, the case of each letter is swapped before
                    // sending, and other characters are left alone. For example, "Abc1" is sent as
                    // "aBC1".
                    if (Control.IsKeyLocked(Keys.CapsLock))
                    {
                        //The state of the CapsLock key that is exposed to user mode is assumed to use the toggle state. In other words, when the user presses the CapsLock key, the state of the CapsLock key toggles between off-and-on(locked).
                        //However, the kernel - mode CapsLock state—that is, the state of the physical button—toggles between off-and-pressed and pressed-and-off,
                        //and it therefore is exactly opposite from the user-mode CapsLock state.
                        sendInput = new string(sendInput.Select(c => char.IsLetter(c) ? (char.IsUpper(c) ? char.ToLower(c) : char.ToUpper(c)) : c).ToArray());
                    }
                    SendKeys.SendWait(sendInput);
                }
                
                Selection = Console.ReadLine();
                Console.ResetColor();
                // Free-text answers are wrapped in a SelectionOption with the marker description
                // "MANUAL_INPUT". The typed text becomes the Tag, so it can be read through
                // SelectedTag.
                this.SelectedOption = new SelectionOption(Selection, "MANUAL_INPUT");
            }
            else if (Options.Count == 1)
            {
                // With a single option there is nothing to choose, so it is selected without any
                // prompt or console output.
                this.SelectedOption = Options[0];
            }
            else
            {
                Console.WriteLine(Prompt + ":");
                foreach (SelectionOption CO in this.Options)
                {
                    // Each option is shown with its Tag in yellow brackets, followed by its
                    // Description in the default colours.
                    ConsoleAgent.Write("[" + CO.Tag + "] ", ConsoleColor.Yellow, ConsoleColor.Black);
                    Console.WriteLine(CO.Description);
                }
                Console.Write(Prompt + " selection: ");
                Console.BackgroundColor = ConsoleColor.Black;
                Console.ForegroundColor = ConsoleColor.Yellow;
                if (!string.IsNullOrEmpty(this.SuggestedInput))
                {
                    SendKeys.SendWait(this.SuggestedInput);//Enter is not required. example input of region "10"
                }
                // The input is uppercased before the match, so an option can be picked by typing
                // only if its Tag is written in uppercase. For example, typing "a" matches the tag
                // "A", but a tag "a" could never be picked.
                string Selection = Console.ReadLine().ToUpper();
                Console.ResetColor();
                SelectionOption SelectedOption = Options.Find(CO => CO.Tag == Selection);
                if (SelectedOption == null)
                {
                    Console.WriteLine("Invalid selection. Please try again.");
                    // A wrong answer makes this method call itself to show the menu again. That
                    // repeats until a tag matches, so the method only returns once a listed option
                    // is selected.
                    this.GetOptionSelection_NoVerification();
                }
                else
                {
                    this.SelectedOption = SelectedOption;
                }
            }
        }
        /// <summary>
        /// This returns true only if the input passes the stored criteria. Every failure prints a
        /// red reason before it returns false, and that message is what the user sees between
        /// retries in GetOptionSelection.
        /// </summary>
        private bool VerifyInput(string Input)
        {
            switch (Verification)
            {
                case VerificationCriteria.None: { break; }
                case VerificationCriteria.NotEmptyString:
                    {
                        if (string.IsNullOrEmpty(Input))
                        {
                            ConsoleAgent.WriteLine("Input must not be empty. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        break;
                    }
                case VerificationCriteria.DirectoryExists:
                    {
                        if (!DirectoryExists(Input))
                        {
                            ConsoleAgent.WriteLine("Directory does not exist. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        break;
                    }
                case VerificationCriteria.DirectoryExistsAndIsEmpty:
                    {
                        if (!DirectoryExists(Input))
                        {
                            ConsoleAgent.WriteLine("Directory does not exist. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        if (!DirectoryIsEmpty(Input))
                        {
                            ConsoleAgent.WriteLine("Directory is not empty. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        break;
                    }
                case VerificationCriteria.DirectoryExistsAndHasContents:
                    {
                        if (!DirectoryExists(Input))
                        {
                            ConsoleAgent.WriteLine("Directory does not exist. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        // With no argument, any file or subfolder counts as content. With an
                        // argument, at least one file directly in the folder must have that
                        // extension; subfolders are not searched.
                        if(string.IsNullOrEmpty(VerificationArgument))
                        {
                            if(DirectoryIsEmpty(Input))
                            {
                                ConsoleAgent.WriteLine("Directory is empty. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                                return false;
                            }
                        }
                        else
                        {
                            if (!DirectoryContainsFileWithExtension(Input, VerificationArgument))
                            {
                                ConsoleAgent.WriteLine("Directory contains no " + VerificationArgument + " files. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                                return false;
                            }
                        }
                        break;
                    }
                case VerificationCriteria.DirectoryExistsAndAccessibleToServer:
                    {
                        if (!DirectoryExists(Input))
                        {
                            ConsoleAgent.WriteLine("Directory does not exist. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        if(!DirectoryIsAccessibleToServer(Input))
                        {
                            ConsoleAgent.WriteLine("Directory is not accessible to server. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        break;
                    }
                case VerificationCriteria.FileExists:
                    {
                        // The extension is checked before the file's existence, so a wrong
                        // extension is reported even if the file also does not exist.
                        if(!string.IsNullOrEmpty(VerificationArgument))
                        {
                            if(!FileHasExtension(Input, VerificationArgument))
                            {
                                ConsoleAgent.WriteLine("File extension is incorrect. "+ VerificationArgument + " is expected. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                                return false;
                            }
                        }
                        if (!FileExists(Input))
                        {
                            ConsoleAgent.WriteLine("File does not exist. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        break;
                    }
                case VerificationCriteria.FileDoesNotExist:
                    {
                        if (!string.IsNullOrEmpty(VerificationArgument))
                        {
                            if (!FileHasExtension(Input, VerificationArgument))
                            {
                                ConsoleAgent.WriteLine("File extension is incorrect. " + VerificationArgument + " is expected. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                                return false;
                            }
                        }
                        if (FileExists(Input))
                        {
                            ConsoleAgent.WriteLine("File already exists. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        break;
                    }
                case VerificationCriteria.Integer:
                    {
                        int i;
                        // int.TryParse follows the current culture. For example, "42" passes,
                        // while "4.2" and "" fail.
                        if(!int.TryParse(Input, out i))
                        {
                            ConsoleAgent.WriteLine("Input is not an integer. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        break;
                    }
                case VerificationCriteria.Double:
                    {
                        double d;
                        // This also follows the current culture. Whether "1.5" or "1,5" is
                        // accepted depends on the system's decimal separator.
                        if (!double.TryParse(Input, out d))
                        {
                            ConsoleAgent.WriteLine("Input is not an double. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        break;
                    }
                case VerificationCriteria.IPAddress:
                    {
                        IPAddress ip;
                        if (!IPAddress.TryParse(Input, out ip))
                        {
                            ConsoleAgent.WriteLine("Input is not an IP address. Please try again.", ConsoleColor.Red, ConsoleColor.Black);
                            return false;
                        }
                        break;
                    }
                default: { ConsoleAgent.WriteLine("Verification criteria is unidentified.", ConsoleColor.Red, ConsoleColor.Black); return false; }
            }
            return true;
        }
        /// <summary>
        /// Any exception from the path check is treated as "does not exist", so bad path text gives
        /// a normal rejection instead of a crash.
        /// </summary>
        private bool DirectoryExists(string dPath) { bool Result = false; try { Result = Directory.Exists(dPath); } catch { } return Result; }
        /// <summary>
        /// A folder counts as empty when it has no files and either no subfolders or exactly one
        /// subfolder named "System Volume Information". That single folder does not make a drive
        /// root count as occupied.
        /// </summary>
        private bool DirectoryIsEmpty(string dPath)
        {
            bool Result = false;
            try 
            {
                 bool    FilesEmpty = Directory.GetFiles(dPath).Count() == 0;
                string[]SubDirectories = Directory.GetDirectories(dPath);
                 bool   SubdirectoriesEmpty = SubDirectories.Count() == 0,
                        SubDirectoriesContainsOnlySVI = false;
                if (SubDirectories.Count() == 1)
                {
                    if (new DirectoryInfo(SubDirectories[0]).Name == "System Volume Information")
                    {
                        SubDirectoriesContainsOnlySVI = true;
                    }
                }
                // Result stays false unless both conditions hold. For example, a root that holds
                // only "System Volume Information" gives FilesEmpty true and
                // SubDirectoriesContainsOnlySVI true, so the folder counts as empty.
                if (FilesEmpty && (SubdirectoriesEmpty || SubDirectoriesContainsOnlySVI)) { Result = true; }
                
            }
            catch (Exception E) { ConsoleAgent.WriteLine("Error determining status of directory. " + E.Message, ConsoleColor.Red, ConsoleColor.Black); }
            return Result;
        }
        /// <summary>
        /// Only files directly in dPath are checked. The loop stops at the first file whose
        /// extension matches, and any exception counts as no match.
        /// </summary>
        private bool DirectoryContainsFileWithExtension(string dPath, string Extension) { bool Result = false; try { foreach (string F in Directory.GetFiles(dPath)) { if(FileHasExtension(F, Extension)) { Result = true; break; } } } catch { } return Result; }
        /// <summary>
        /// This is true when the path root contains an uppercase "K" or "T", or when the full path
        /// contains "s-file". For example, "K:\data" gives true, while "C:\data" gives false. The
        /// match is case-sensitive, so "k:\data" is false, and a path that throws an exception also
        /// counts as false.
        /// </summary>
        private bool DirectoryIsAccessibleToServer(string dPath) { bool Result = false; try { Result = !(!Path.GetPathRoot(dPath).Contains("K") && !Path.GetPathRoot(dPath).Contains("T")) || dPath.Contains("s-file"); } catch { } return Result; }
        private bool FileExists(string fPath) { bool Result = false; try { Result = File.Exists(fPath); } catch { } return Result; }
        /// <summary>
        /// Path.GetExtension keeps the leading dot, and both sides are lowercased. So "Report.PDF"
        /// matches ".pdf", but an argument written without the dot, such as "pdf", never matches.
        /// </summary>
        private bool FileHasExtension(string fPath, string fExtension) { bool Result = false; try { Result = Path.GetExtension(fPath).ToLower() == fExtension.ToLower(); } catch { } return Result; }


    }
}
