using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.WindowsForms;
using WeifenLuo.WinFormsUI.Docking;

namespace BelteRel
{
    /// <summary>
    /// Plots a trace collection: Start reads each active trace element from its connected device
    /// every 100 ms on a thread of its own (time in seconds from Start; meanwhile the devices stop
    /// refreshing open pages, DataTraceRunning), Stop ends it; the key table lists each trace's
    /// colour, description, minimum and maximum, and switches traces on and off.
    /// </summary>
    public class frmDataTrace : KnightForm
    {
        private enum ColumnIndex { Active, Description, Min, Max }

        private ComboBox cmbxCollection;
        private Button btnStartStop;
        private Button btnClear;
        private PlotView pvTrace;
        private DataGridView dgvKey;
        private const int SamplePeriod = 100;
        private volatile bool Sampling = false;
        private Stopwatch TraceClock = new Stopwatch();

        private DataTraceCollection Collection
        {
            get { return WorkspaceManager.ProjectManager.DataTraceCollections.Find(C => C.Name == (cmbxCollection.SelectedItem as string)); }
        }

        public frmDataTrace(WorkspaceManager WorkspaceManager) : base(WorkspaceManager)
        {
            InitializeComponent();

            Text = "Data Trace";
            foreach (DataTraceCollection C in WorkspaceManager.ProjectManager.DataTraceCollections) cmbxCollection.Items.Add(C.Name);
            if (cmbxCollection.Items.Count > 0) cmbxCollection.SelectedIndex = 0;
            PopulateKeyTable();

            Show(WorkspaceManager.MainForm.MainDock, DockState.Document);
        }

        /// <summary>
        /// Fills the key table and the plot from the selected collection.
        /// </summary>
        public void PopulateKeyTable()
        {
            dgvKey.Rows.Clear();
            DataTraceCollection C = Collection;
            if (C != null)
            {
                foreach (DataTraceElement Element in C.TraceElements)
                {
                    Element.UpdateMinValue();
                    Element.UpdateMaxValue();
                    int Index = dgvKey.Rows.Add(Element.Active, Element.DataLink.DataElement == null ? Element.Description_File : Element.Description_Display,
                        Element.DataPoints.Count > 0 ? Element.MinValue.ToString(CultureInfo.InvariantCulture) : "",
                        Element.DataPoints.Count > 0 ? Element.MaxValue.ToString(CultureInfo.InvariantCulture) : "");
                    dgvKey.Rows[Index].Cells[(int)ColumnIndex.Description].Style.ForeColor = Element.TraceColor;
                    dgvKey.Rows[Index].Tag = Element;
                }
            }
            DrawPlot();
        }

        private void DrawPlot()
        {
            PlotModel Model = new PlotModel { Title = Collection?.Name ?? "" };
            Model.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, Title = "Time (s)" });
            Model.Axes.Add(new LinearAxis { Position = AxisPosition.Left });
            if (Collection != null)
            {
                foreach (DataTraceElement Element in Collection.TraceElements.Where(E => E.Active))
                {
                    LineSeries Series = new LineSeries { Color = OxyColor.FromArgb(Element.TraceColor.A, Element.TraceColor.R, Element.TraceColor.G, Element.TraceColor.B) };
                    Series.Points.AddRange(Element.DataPoints);
                    Model.Series.Add(Series);
                }
            }
            pvTrace.Model = Model;
        }

        /// <summary>
        /// The sampling thread: reads the active elements, device by device, then adds their
        /// points on the UI thread.
        /// </summary>
        private void SampleLoop()
        {
            try
            {
                while (Sampling)
                {
                    List<DataTraceElement> Elements = null;
                    Invoke((MethodInvoker)(() => Elements = (Collection?.TraceElements ?? new List<DataTraceElement>()).FindAll(E => E.Active && E.DataLink.DataElement != null)));
                    foreach (IGrouping<KnightDevice, DataTraceElement> Group in Elements.GroupBy(E => E.DataLink.DataElement.ParentDevice).Where(G => G.Key.ConnectionStatus == DeviceConnectionState.Connected))
                    {
                        Group.Key.UploadElements(Group.Select(E => E.DataLink.DataElement).Distinct().ToList());
                    }
                    double Time = TraceClock.Elapsed.TotalSeconds;
                    BeginInvoke((MethodInvoker)(() =>
                    {
                        foreach (DataTraceElement Element in Elements)
                        {
                            double Value;
                            if (Element.DataLink.DataElement?.ClientDataInitialized == true && double.TryParse(Element.DataLink.DataElement.OnlineValue, NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                            {
                                Element.DataPoints.Add(new DataPoint(Time, Value));
                            }
                        }
                        PopulateKeyTable();
                    }));
                    Thread.Sleep(SamplePeriod);
                }
            }
            catch (Exception Ex) when (Ex is ObjectDisposedException || Ex is InvalidOperationException)
            {
                // The form closed while sampling
            }
        }

        private void StopTrace()
        {
            Sampling = false;
            WorkspaceManager.DataTraceRunning = false;
            TraceClock.Stop();
            btnStartStop.Text = "Start";
        }

        private void btnStartStop_Click(object sender, EventArgs e)
        {
            if (Sampling)
            {
                StopTrace();
            }
            else
            {
                Sampling = true;
                WorkspaceManager.DataTraceRunning = true;
                TraceClock.Restart();
                btnStartStop.Text = "Stop";
                new Thread(SampleLoop) { IsBackground = true, Name = "Data trace" }.Start();
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            foreach (DataTraceElement Element in Collection?.TraceElements ?? new List<DataTraceElement>()) Element.DataPoints.Clear();
            TraceClock.Restart();
            PopulateKeyTable();
        }

        private void dgvKey_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex == (int)ColumnIndex.Active)
            {
                DataTraceElement Element = (DataTraceElement)dgvKey.Rows[e.RowIndex].Tag;
                Element.Active = !Element.Active;
                PopulateKeyTable();
            }
        }

        private void frmDataTrace_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = false;
            if (e.CloseReason == CloseReason.MdiFormClosing && WorkspaceManager.FormHasWorkspaceNodeReference(this))
            {
                e.Cancel = true;
            }
            else
            {
                if (Sampling) StopTrace();
                WorkspaceManager.RemoveFormRef(this);
            }
        }

        private void InitializeComponent()
        {
            this.cmbxCollection = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(6, 6), Size = new Size(200, 21), Name = "cmbxCollection" };
            this.btnStartStop = new Button { Location = new Point(214, 5), Size = new Size(75, 23), Text = "Start", UseVisualStyleBackColor = true, Name = "btnStartStop" };
            this.btnClear = new Button { Location = new Point(295, 5), Size = new Size(75, 23), Text = "Clear", UseVisualStyleBackColor = true, Name = "btnClear" };
            Panel pnlTop = new Panel { Dock = DockStyle.Top, Height = 34 };
            pnlTop.Controls.AddRange(new Control[] { this.cmbxCollection, this.btnStartStop, this.btnClear });
            this.pvTrace = new PlotView { Dock = DockStyle.Fill, Name = "pvTrace" };
            this.dgvKey = new DataGridView
            {
                Dock = DockStyle.Right, Width = 320, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, Name = "dgvKey"
            };
            this.dgvKey.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "On", FillWeight = 20 });
            this.dgvKey.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Description", ReadOnly = true, FillWeight = 100 });
            this.dgvKey.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Min", ReadOnly = true, FillWeight = 40 });
            this.dgvKey.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Max", ReadOnly = true, FillWeight = 40 });
            this.cmbxCollection.SelectedIndexChanged += (s, e) => PopulateKeyTable();
            this.btnStartStop.Click += new EventHandler(this.btnStartStop_Click);
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            this.dgvKey.CellContentClick += new DataGridViewCellEventHandler(this.dgvKey_CellContentClick);
            this.SuspendLayout();
            this.ClientSize = new Size(900, 500);
            this.Controls.Add(this.pvTrace);
            this.Controls.Add(this.dgvKey);
            this.Controls.Add(pnlTop);
            this.Name = "frmDataTrace";
            this.FormClosing += new FormClosingEventHandler(this.frmDataTrace_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
