using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Lists where the project's page navigation links are broken (the page is gone) or undefined
    /// (no page chosen), by device, container, page, element and state.
    /// </summary>
    public class frmNavigationLinkSearch : KnightForm
    {
        private Label lblSummary;
        private TreeView tvResults;
        private Button btnRefresh;
        private Button btnClose;

        public frmNavigationLinkSearch(WorkspaceManager WorkspaceManager) : base(WorkspaceManager)
        {
            InitializeComponent();

            RefreshResults();

            Utilities.SetFormStartPosition(this, WorkspaceManager.MainForm);
        }

        private void RefreshResults()
        {
            int BrokenCount = WorkspaceManager.ProjectManager.GetBrokenNavigationLinks().Count;
            int UndefinedCount = WorkspaceManager.ProjectManager.GetUndefinedNavigationLinks().Count;
            lblSummary.Text = string.Format("Broken Navigation Links: {0}    Undefined Navigation Links: {1}", BrokenCount, UndefinedCount);

            tvResults.BeginUpdate();
            tvResults.Nodes.Clear();
            tvResults.Nodes.AddRange(WorkspaceManager.GenerateBrokenNavigationLinkSearchTreeNodesFromWorkspaceNodes().ToArray());
            tvResults.ExpandAll();
            tvResults.EndUpdate();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            RefreshResults();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lblSummary = new Label();
            this.tvResults = new TreeView();
            this.btnRefresh = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // lblSummary
            // 
            this.lblSummary.AutoSize = true;
            this.lblSummary.Location = new Point(12, 12);
            this.lblSummary.Name = "lblSummary";
            // 
            // tvResults
            // 
            this.tvResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tvResults.Location = new Point(12, 36);
            this.tvResults.Name = "tvResults";
            this.tvResults.Size = new Size(460, 320);
            this.tvResults.TabIndex = 0;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnRefresh.Location = new Point(316, 366);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new Size(75, 23);
            this.btnRefresh.TabIndex = 1;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Location = new Point(397, 366);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // frmNavigationLinkSearch
            // 
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(484, 401);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.tvResults);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnClose);
            this.Name = "frmNavigationLinkSearch";
            this.ShowInTaskbar = false;
            this.Text = "Navigation Link Search";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
