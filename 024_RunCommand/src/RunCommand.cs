/*
 * Runs a list of external programs one after another, each on a background task, and shows their
 * captured standard output and error in a window with a progress bar and a cancel button. Command
 * starts its process and polls it about once a second until it exits, is aborted or exceeds its
 * timeout, then raises Finished. When the form is shown it subscribes to Finished on every command
 * and starts the first one. Each Finished either starts the next command or stops the chain and
 * marks an error. Finished arrives on a worker thread, so every control update is marshalled
 * through Invoke or BeginInvoke, and currentop ties each event to the command that raised it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RunCommand
{
    /// <summary>
    /// Wraps one program invocation; it can be executed again after it finishes because the finally
    /// block resets started and cancel.
    /// </summary>
    public class Command
    {
        string ProgramName;
        string[] CommandLineArguments;
        string WorkingDirectory;
        public string[] StdIn = null;
        
        private List<string> stdout;
        private List<string> stderr;
        /// <summary>
        /// Returns a fresh array on each call, and an empty one before the first Execute, because
        /// the lists are only created inside Execute.
        /// </summary>
        public string[] StdOut { get { return stdout?.ToArray() ?? new string[0]; } }
        public string[] StdErr { get { return stderr?.ToArray() ?? new string[0]; } }

        /// <summary>
        /// Any negative value disables the timeout; otherwise it is checked in whole 1000 ms steps,
        /// so 2500 aborts once ExecutionTime reaches 3000.
        /// </summary>
        private int Timeout; //in milliseconds
        /// <summary>
        /// Counts assumed time in 1000 ms steps rather than measured time; a process that exits
        /// early still adds a full step.
        /// </summary>
        private int ExecutionTime;
        private bool started = false;
        private bool cancel = false;

        /// <summary>
        /// Raised on the worker task thread once per Execute, whether the run succeeded, was
        /// cancelled or could not start.
        /// </summary>
        public EventHandler<EventArgs> Finished;

        public Command(string p, string[] a, string d, int t)
        {
            ProgramName = p;
            CommandLineArguments = a;
            WorkingDirectory = d;
            Timeout = t;
        }
        
        /// <summary>
        /// Arguments are joined with single spaces and not quoted, so this text is only for display
        /// in the log.
        /// </summary>
        public override string ToString()
        {
            string cmdargs = ProgramName;
            foreach (string arg in CommandLineArguments) cmdargs += " " + arg;
            return cmdargs;
        }

        /// <summary>
        /// Only sets a flag, so the polling loop notices it within about a second; if called while
        /// nothing runs, the next Execute leaves its loop at once and reports cancellation.
        /// </summary>
        public void Abort()
        {
            cancel = true;
        }

        public void Execute()
        {
            // A call made while a run is still in progress is ignored.
            if (!started)
            {
                started = true;
                new Task(new Action(() => {
                    try
                    {
                        ExecutionTime = 0;
                        stdout = new List<string>();
                        stderr = new List<string>();
                        string command = string.Empty;
                        // An argument containing spaces is passed through as is, so {"-a", "b c"}
                        // becomes "-a b c " and the program sees three arguments unless the caller
                        // quotes it.
                        foreach (string s in CommandLineArguments)
                        {
                            command += s + " ";
                        }

                        //Run program
                        Process proc;
                        proc = CreateProcess(ProgramName, command, WorkingDirectory);
                        proc.EnableRaisingEvents = true;
                        // Handlers are attached before BeginOutputReadLine so no line is missed;
                        // reading asynchronously keeps the redirected pipes from filling and
                        // blocking the program.
                        proc.OutputDataReceived += ProcessReadOutput;
                        proc.ErrorDataReceived += ProcessReadError;
                        proc.BeginOutputReadLine();
                        proc.BeginErrorReadLine();

                        //Wait until one of the following conditions is fulfilled:
                        //- Process finished execution
                        //- Operation was cancelled
                        //- Process execution time is longer than the allowed Timeout
                        while ((!cancel) && (!proc.HasExited))
                        {
                            if (Timeout > -1 && ExecutionTime > Timeout)
                            {
                                Abort(); //operation took too long, cancel operation
                            }
                            else
                            {
                                ExecutionTime += 1000; //assume a second has passed since condition was last tested.
                                proc.WaitForExit(1000);
                            }
                        }

                        // After a normal exit Kill throws and the exception is swallowed; after a
                        // cancel or timeout it ends the process.
                        try { proc.Kill(); } catch (Exception) { }
                        try { proc.CloseMainWindow(); } catch (Exception) { }
                        // The parameterless WaitForExit also waits for the asynchronous output
                        // readers to drain, so both lists are complete before Finished is raised.
                        proc.WaitForExit();

                        // Cancellation, including a timeout, and a non-zero exit code are both
                        // reported through stderr, which the form treats as failure.
                        if (cancel) stderr.Add("Operation cancelled.");
                        else if (proc.ExitCode != 0) stderr.Add("Program exited with non-zero exit code: " + proc.ExitCode);
                    }
                    catch (Exception ex)
                    {
                        // Reached when Process.Start fails, for example when the program cannot be
                        // found; the lists already exist at this point.
                        stderr.Add("Program could not be run: " + ex.Message);
                    }
                    finally
                    {
                        // State is reset before Finished is invoked, so a handler may call Execute
                        // on this command again.
                        started = false;
                        cancel = false;
                        Finished?.Invoke(this, new EventArgs());
                    }
                })).Start();
            }
        }

        private static Process CreateProcess(string name, string args, string dir)
        {
            var pInfo = new ProcessStartInfo();
            pInfo.FileName = name;
            pInfo.Arguments = args;
            pInfo.CreateNoWindow = true;
            pInfo.RedirectStandardInput = true;
            pInfo.RedirectStandardOutput = true;
            pInfo.RedirectStandardError = true;
            pInfo.UseShellExecute = false;
            pInfo.WorkingDirectory = dir;
            return Process.Start(pInfo);
        }
        
        private void ProcessReadOutput(object sender, DataReceivedEventArgs e)
        {
            // A null line marks the end of the stream; empty lines are dropped until the first
            // captured line, which removes leading blank output.
            if (e.Data != null && (e.Data != string.Empty || stdout.Count > 0))
            {
                stdout.Add(e.Data);
            }
        }

        private void ProcessReadError(object sender, DataReceivedEventArgs e)
        {
            string readerrdata = e.Data;
            // Empty and whitespace-only error lines are discarded, so blank stderr output does not
            // make the form treat the run as failed.
            if ((readerrdata ?? string.Empty).TrimStart(' ', '\t', '\n', '\v', '\f', '\r') != string.Empty && e.Data != null && (e.Data != string.Empty || stdout.Count > 0)) //If data contains non-whitespace
            {
                stderr.Add(e.Data);
            }
        }
    }

    public class CommandRunOutput : Form
    {
        System.ComponentModel.IContainer components = null;
        Command[] commands;
        private TextBox OutputTextBox;
        private Button CancelAllOperations;
        private Button CloseWindow;
        private ProgressBar OperationCompletionProgress;
        private bool error = false;
        private bool cancelops = false;
        private bool finished = false;
        /// <summary>
        /// Index of the running command; it only advances after a success, so it still points at
        /// the failed or cancelled command.
        /// </summary>
        private int currentop = 0;

        /// <summary>
        /// With null or empty commands, only the start line is logged and nothing runs.
        /// </summary>
        public CommandRunOutput(Command[] commands = null)
        {
            this.commands = commands;
            InitializeComponent();
        }

        public bool ErrorOccurred { get { return error; } }

        private static void AppendTextToLog(List<string> text, TextBox log)
        {
            if (text.Count > 0)
            {
                foreach (string s in text)
                {
                    // Rebuilds the whole text for each line; CRLF is used because a multiline
                    // TextBox needs it to break lines.
                    log.Text = log.Text + s + "\r\n";
                }
            }
        }

        private static void AppendTextToLog(string text, TextBox log)
        {
            log.Text = log.Text + text + "\r\n";
        }

        private void CommandRunOutput_Shown(object sender, EventArgs e)
        {
            AppendTextToLog("--- Started at " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " ---", OutputTextBox);
            if (commands != null && commands.Length > 0)
            {
                foreach (Command cmd in commands)
                {
                    cmd.Finished += CommandFinished;
                }
                OperationCompletionProgress.Step = 1;
                OperationCompletionProgress.Minimum = 0;
                OperationCompletionProgress.Value = 0;
                // Each Finished performs one step, so the bar is full after the last command.
                OperationCompletionProgress.Maximum = commands.Length;
                commands[0].Execute();
            }
        }

        private void CommandFinished(object sender, EventArgs e)
        {
            List<string> stdout = new List<string>();
            List<string> stderr = new List<string>();
            // Uses currentop instead of sender, which works because only one command runs at a
            // time.
            stdout.Add(commands[currentop].ToString());
            stdout.AddRange(commands[currentop].StdOut);
            stderr.AddRange(commands[currentop].StdErr);
            // Any stderr line counts as failure even when the exit code was 0.
            if (stderr.Count == 0 && !cancelops)
            {
                stdout.Add("--- Command completed successfully. ---");
                currentop++;
                if (currentop < commands.Length)
                {               
                    commands[currentop].Execute();
                }
                else
                {
                    // Set before Close so FormClosing lets the form close instead of cancelling.
                    this.finished = true;
                    SetButtonVisibleState();
                    this.BeginInvoke(new MethodInvoker(() =>
                    {
                        Close();
                    }));
                }
            }
            else if (cancelops)
            {
                error = true;
                stderr.Add("--- User cancelled all operations. ---");
                SetButtonVisibleState();
                this.Invoke(new MethodInvoker(() =>
                {
                    OperationCompletionProgress.Step = 1;
                    // With Maximum 1, the PerformStep below fills the bar, marking the stopped
                    // chain as complete.
                    OperationCompletionProgress.Maximum = 1;
                }));
            }
            else
            {
                error = true;
                stdout.Add("--- An error has occurred. ---");
                stderr.Add("--- Stopping all operations. ---");
                SetButtonVisibleState();
                this.Invoke(new MethodInvoker(() =>
                {
                    OperationCompletionProgress.Step = 1;
                    OperationCompletionProgress.Maximum = 1;
                }));
            }
            // Invoke blocks the worker thread until the log and progress bar are updated.
            this.Invoke(new MethodInvoker(() =>
            {
                OperationCompletionProgress.PerformStep();
                AppendTextToLog(stdout, OutputTextBox);
                AppendTextToLog(stderr, OutputTextBox);
                OutputTextBox.SelectionStart = OutputTextBox.TextLength;
                OutputTextBox.ScrollToCaret();
            }));
        }

        private void CancelAllOperations_Click(object sender, EventArgs e)
        {
            // The aborted command later raises Finished, which takes the cancelled branch because
            // cancelops is set.
            commands[currentop].Abort();
            cancelops = true;
        }

        private void SetButtonVisibleState()
        {
            this.BeginInvoke(new MethodInvoker(() =>
            {
                CloseWindow.Visible = true;
                CancelAllOperations.Visible = false;
            }));
        }

        private void CommandRunOutput_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Once finished, error or cancelops is set, closing goes ahead.
            if (!cancelops && !finished && !error)
            {
                if (commands != null && currentop < commands.Length) commands[currentop].Abort();
                cancelops = true;
                e.Cancel = true;
            } //prevent form from closing if some operations are still incomplete, instead just cancel them and let the next event call occur.
            //Do not prevent from closing if user decided to cancel.
        }

        private void CloseWindow_Click(object sender, EventArgs e)
        {
            // Raises FormClosing, which allows the close because the button only becomes visible
            // after the chain has finished or stopped.
            Close();
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Both buttons share one location; SetButtonVisibleState hides Cancel and shows Close when
        /// the chain ends.
        /// </summary>
        private void InitializeComponent()
        {
            this.OutputTextBox = new TextBox();
            this.CancelAllOperations = new Button();
            this.CloseWindow = new Button();
            this.OperationCompletionProgress = new ProgressBar();
            this.SuspendLayout();
            // 
            // OutputTextBox
            // 
            this.OutputTextBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.OutputTextBox.ScrollBars = ScrollBars.Both;
            this.OutputTextBox.Location = new Point(12, 12);
            this.OutputTextBox.Multiline = true;
            this.OutputTextBox.Name = "OutputTextBox";
            this.OutputTextBox.ReadOnly = true;
            this.OutputTextBox.Size = new Size(568, 319);
            this.OutputTextBox.TabIndex = 0;
            // 
            // CancelAllOperations
            // 
            this.CancelAllOperations.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.CancelAllOperations.Location = new Point(158, 337);
            this.CancelAllOperations.Name = "CancelAllOperations";
            this.CancelAllOperations.Size = new Size(75, 23);
            this.CancelAllOperations.TabIndex = 1;
            this.CancelAllOperations.Text = "Cancel";
            this.CancelAllOperations.UseVisualStyleBackColor = true;
            this.CancelAllOperations.Click += new EventHandler(this.CancelAllOperations_Click);
            // 
            // CloseWindow
            // 
            this.CloseWindow.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.CloseWindow.Location = new Point(158, 337);
            this.CloseWindow.Name = "CloseWindow";
            this.CloseWindow.Size = new Size(75, 23);
            this.CloseWindow.TabIndex = 2;
            this.CloseWindow.Text = "Close";
            this.CloseWindow.UseVisualStyleBackColor = true;
            this.CloseWindow.Click += new EventHandler(this.CloseWindow_Click);
            this.CloseWindow.Visible = false;
            // 
            // OperationCompletionProgress
            // 
            this.OperationCompletionProgress.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.OperationCompletionProgress.Location = new Point(12, 337);
            this.OperationCompletionProgress.Name = "OperationCompletionProgress";
            this.OperationCompletionProgress.Size = new Size(140, 23);
            this.OperationCompletionProgress.TabIndex = 3;
            // 
            // CommandRunOutput
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(592, 372);
            this.Controls.Add(this.OperationCompletionProgress);
            this.Controls.Add(this.CloseWindow);
            this.Controls.Add(this.CancelAllOperations);
            this.Controls.Add(this.OutputTextBox);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "CommandRunOutput";
            this.Text = "Command Output";
            this.Shown += new EventHandler(this.CommandRunOutput_Shown);
            this.FormClosing += new FormClosingEventHandler(this.CommandRunOutput_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
