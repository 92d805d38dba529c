/*
 * Runs a dialog that picks a link destination: a page container, shown by its IDTag, plus a page
 * name, or a special destination such as "(Exit)" that needs no container. The constructor seeds
 * SelectedPageLink from an initial link and fills both combo boxes. The container combo drives the
 * page combo: a new container resets the page name and relists its pages, leaving out the source
 * page. Picking a special destination while the container combo is enabled clears the container
 * part of the link. SelectedPageLink is public and holds the result, while OK and Cancel only set
 * the dialog result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BelteRel
{
    public class frmPageSelector : Form
    {
        /// <summary>
        /// Supplies ProjectManager for every new PageLink and MainForm for placing the dialog.
        /// </summary>
        private WorkspaceManager WorkspaceManager;

        /// <summary>
        /// The page the link starts from; it is left out of the page list, so it cannot be picked
        /// as its own destination.
        /// </summary>
        private CustomPage SourcePage;
        /// <summary>
        /// Null while no container is chosen or a special destination has cleared it; the page list
        /// then holds only the special destinations.
        /// </summary>
        private CustomPageContainer SelectedPageContainer;
        /// <summary>
        /// Holds device name ("" when the container has no parent device), container name and page
        /// name. Clear swaps in a new object, so a reference read before Clear does not see later
        /// picks.
        /// </summary>
        public PageLink SelectedPageLink;
        /// <summary>
        /// A separate list from the caller's; its order is the item order of the container combo.
        /// </summary>
        private List<CustomPageContainer> ContainerOptions = new List<CustomPageContainer>();

        /// <summary>
        /// Page names that are not pages of any container; they head the page list and need no
        /// container.
        /// </summary>
        private List<string> SpecialDestinations = new List<string>() { "(Exit)" };

        private Button btnCancel;
        private Button btnOK;
        private ComboBox cmbxPageSelector;
        private TableLayoutPanel tlpLayout;
        private FlowLayoutPanel flpButtons;
        private FlowLayoutPanel flpPageContainerSelector;
        private Label lblPageContainerSelector;
        private ComboBox cmbxPageContainerSelector;
        private FlowLayoutPanel flpPageSelector;
        private Label lblPageSelector;
        private Button btnClear;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        // Constructor
        public frmPageSelector(WorkspaceManager WorkspaceManager, CustomPage SourcePage, List<CustomPageContainer> DestinationPageContainers, PageLink InitialPageSelectionLink)
        {
            InitializeComponent();

            this.WorkspaceManager = WorkspaceManager;
            this.SourcePage = SourcePage;
            // Starts empty; each field is filled only when the initial link matches something on
            // offer.
            this.SelectedPageLink = new PageLink(WorkspaceManager.ProjectManager, "", "", "");
            ContainerOptions.AddRange(DestinationPageContainers);

            // Items must be in place before UpdatePageContainerSelector sets the combo text.
            PopulatePageContainerSelector();

            // A special initial destination skips the group lookup, so the group selector is left
            // blank, unless there is only one group to select.
            if (SpecialDestinations.Contains(InitialPageSelectionLink.PageName) && DestinationPageContainers.Count != 1)
            {
                // The container fields stay "", so the link points at no container.
                SelectedPageLink.PageName = InitialPageSelectionLink.PageName;
                UpdatePageContainerSelector();
            }
            else
            {
                // With one group the choice is made, so it is selected. Otherwise an empty device
                // name matches only groups without a parent device, else the parent device name must
                // match; the group name must match in both cases.
                CustomPageContainer FoundContainer = DestinationPageContainers.Count == 1 ? DestinationPageContainers[0] : DestinationPageContainers.Find(CPC => (String.IsNullOrEmpty(InitialPageSelectionLink.PageContainerDeviceName) ? CPC.ParentDevice == null : CPC.ParentDevice?.Name == InitialPageSelectionLink.PageContainerDeviceName) && CPC.Name == InitialPageSelectionLink.PageContainerName);
                // With no match the link stays empty, e.g. an initial container name absent from
                // DestinationPageContainers leaves both combos blank.
                if (FoundContainer != null)
                {
                    this.SelectedPageContainer = FoundContainer;
                    SelectedPageLink.PageContainerDeviceName = FoundContainer.ParentDevice == null ? "" : FoundContainer.ParentDevice.Name;
                    SelectedPageLink.PageContainerName = FoundContainer.Name;
                    // This runs before PageName is set, so with one container and "(Exit)" the
                    // combo still shows the container's IDTag.
                    UpdatePageContainerSelector();

                    CustomPage FoundPage = this.SelectedPageContainer.Pages.Find(P => P.Name == InitialPageSelectionLink.PageName);
                    // A name matching neither a page nor a special destination is dropped, leaving
                    // PageName "" and the page combo blank.
                    if (FoundPage != null || SpecialDestinations.Contains(InitialPageSelectionLink.PageName))
                    {
                        SelectedPageLink.PageName = InitialPageSelectionLink.PageName;
                    }
                }
            }
            
            // One option is a fixed choice and zero leaves nothing to choose, so only two or more
            // enable the combo.
            cmbxPageContainerSelector.Enabled = DestinationPageContainers.Count > 1;

            // Items are listed before UpdatePageSelector sets the text, so the stored page name
            // can match one of them.
            PopulatePageSelector();
            UpdatePageSelector();

            Utilities.SetFormStartPosition(this, WorkspaceManager.MainForm);
        }

        /// <summary>
        /// Clears the text before the items, so no stale pick survives, then lists each option by
        /// IDTag in ContainerOptions order.
        /// </summary>
        private void PopulatePageContainerSelector()
        {
            cmbxPageContainerSelector.Text = "";
            cmbxPageContainerSelector.Items.Clear();
            foreach (CustomPageContainer CPC in ContainerOptions)
            {
                cmbxPageContainerSelector.Items.Add(CPC.IDTag);
            }
        }

        /// <summary>
        /// Shows the chosen container unless there is none or the page is special, in which case
        /// the combo is reset to blank.
        /// </summary>
        private void UpdatePageContainerSelector()
        {
            if (!SpecialDestinations.Contains(SelectedPageLink.PageName) && SelectedPageContainer != null)
            {
                cmbxPageContainerSelector.Text = SelectedPageContainer.IDTag;
            }
            else
            {
                cmbxPageContainerSelector.ResetText();
            }
        }

        private void cmbxPageContainerSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Empty text is skipped, so a reset combo changes nothing.
            if (cmbxPageContainerSelector.Text != "")
            {
                CustomPageContainer NewSelectedPageContainer = ContainerOptions.Find(CPC => CPC.IDTag == cmbxPageContainerSelector.Text);
                // Picking the same container again keeps the page name; a different one resets
                // PageName to "" and relists the pages.
                if (this.SelectedPageContainer != NewSelectedPageContainer)
                {
                    this.SelectedPageContainer = NewSelectedPageContainer;
                    SelectedPageLink.PageContainerDeviceName = NewSelectedPageContainer.ParentDevice == null ? "" : NewSelectedPageContainer.ParentDevice.Name;
                    SelectedPageLink.PageContainerName = NewSelectedPageContainer.Name;
                    SelectedPageLink.PageName = "";
                    PopulatePageSelector();
                    UpdatePageSelector();
                }
            }
        }

        /// <summary>
        /// Lists special destinations first, then every page of the chosen container except
        /// SourcePage; with no container only the special ones appear.
        /// </summary>
        private void PopulatePageSelector()
        {
            cmbxPageSelector.Text = "";
            cmbxPageSelector.Items.Clear();
            foreach (string SD in SpecialDestinations)
            {
                cmbxPageSelector.Items.Add(SD);
            }

            if (SelectedPageContainer != null)
            {
                foreach (CustomPage CP in SelectedPageContainer.Pages)
                {
                    if (CP != SourcePage)
                    {
                        cmbxPageSelector.Items.Add(CP.Name);
                    }
                }
            }

            cmbxPageSelector.Enabled = true;
        }

        private void UpdatePageSelector()
        {
            cmbxPageSelector.Text = SelectedPageLink.PageName;
        }

        /// <summary>
        /// With three containers, picking "(Exit)" clears the container fields and combo and leaves
        /// "(Exit)" as the only, chosen item. With one container the combo is disabled, so the else
        /// path keeps the container.
        /// </summary>
        private void cmbxPageSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SpecialDestinations.Contains(cmbxPageSelector.Text) && cmbxPageContainerSelector.Enabled)
            {
                SelectedPageContainer = null;
                SelectedPageLink.PageContainerDeviceName = "";
                SelectedPageLink.PageContainerName = "";
                PopulatePageContainerSelector();
                // Relisting and setting the text change the selection and would fire this handler
                // again, so it is detached until the list is rebuilt.
                cmbxPageSelector.SelectedIndexChanged -= cmbxPageSelector_SelectedIndexChanged;
                SelectedPageLink.PageName = cmbxPageSelector.Text;
                PopulatePageSelector();
                UpdatePageSelector();
                cmbxPageSelector.SelectedIndexChanged += cmbxPageSelector_SelectedIndexChanged;
            }
            else
            {
                SelectedPageLink.PageName = cmbxPageSelector.Text;
            }
        }

        /// <summary>
        /// Empties the link and both combos. The container combo is enabled for one or more
        /// options, unlike the constructor's test of more than one.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            this.SelectedPageLink = new PageLink(WorkspaceManager.ProjectManager, "", "", "");
            SelectedPageContainer = null;
            cmbxPageContainerSelector.Enabled = ContainerOptions.Count > 0;

            PopulatePageContainerSelector();
            PopulatePageSelector();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.cmbxPageSelector = new System.Windows.Forms.ComboBox();
            this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.flpPageContainerSelector = new System.Windows.Forms.FlowLayoutPanel();
            this.lblPageContainerSelector = new System.Windows.Forms.Label();
            this.cmbxPageContainerSelector = new System.Windows.Forms.ComboBox();
            this.flpPageSelector = new System.Windows.Forms.FlowLayoutPanel();
            this.lblPageSelector = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.tlpLayout.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.flpPageContainerSelector.SuspendLayout();
            this.flpPageSelector.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(358, 3);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(74, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(280, 3);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(74, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // cmbxPageSelector
            // 
            this.cmbxPageSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxPageSelector.FormattingEnabled = true;
            this.cmbxPageSelector.Location = new System.Drawing.Point(3, 19);
            this.cmbxPageSelector.Name = "cmbxPageSelector";
            this.cmbxPageSelector.Size = new System.Drawing.Size(200, 21);
            this.cmbxPageSelector.TabIndex = 0;
            this.cmbxPageSelector.SelectedIndexChanged += new System.EventHandler(this.cmbxPageSelector_SelectedIndexChanged);
            // 
            // tlpLayout
            // 
            this.tlpLayout.ColumnCount = 2;
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpLayout.Controls.Add(this.flpButtons, 0, 1);
            this.tlpLayout.Controls.Add(this.flpPageContainerSelector, 0, 0);
            this.tlpLayout.Controls.Add(this.flpPageSelector, 1, 0);
            this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLayout.Location = new System.Drawing.Point(0, 0);
            this.tlpLayout.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 2;
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpLayout.Size = new System.Drawing.Size(434, 81);
            this.tlpLayout.TabIndex = 8;
            // 
            // flpButtons
            // 
            this.flpButtons.AutoScroll = true;
            this.tlpLayout.SetColumnSpan(this.flpButtons, 2);
            this.flpButtons.Controls.Add(this.btnCancel);
            this.flpButtons.Controls.Add(this.btnOK);
            this.flpButtons.Controls.Add(this.btnClear);
            this.flpButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpButtons.Location = new System.Drawing.Point(0, 52);
            this.flpButtons.Margin = new System.Windows.Forms.Padding(0);
            this.flpButtons.Name = "flpButtons";
            this.flpButtons.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.flpButtons.Size = new System.Drawing.Size(434, 29);
            this.flpButtons.TabIndex = 0;
            // 
            // flpPageContainerSelector
            // 
            this.flpPageContainerSelector.Controls.Add(this.lblPageContainerSelector);
            this.flpPageContainerSelector.Controls.Add(this.cmbxPageContainerSelector);
            this.flpPageContainerSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpPageContainerSelector.Location = new System.Drawing.Point(0, 0);
            this.flpPageContainerSelector.Margin = new System.Windows.Forms.Padding(0);
            this.flpPageContainerSelector.Name = "flpPageContainerSelector";
            this.flpPageContainerSelector.Size = new System.Drawing.Size(217, 52);
            this.flpPageContainerSelector.TabIndex = 1;
            // 
            // lblPageContainerSelector
            // 
            this.lblPageContainerSelector.AutoSize = true;
            this.lblPageContainerSelector.Location = new System.Drawing.Point(2, 3);
            this.lblPageContainerSelector.Margin = new System.Windows.Forms.Padding(2, 3, 2, 0);
            this.lblPageContainerSelector.Name = "lblPageContainerSelector";
            this.lblPageContainerSelector.Size = new System.Drawing.Size(83, 13);
            this.lblPageContainerSelector.TabIndex = 0;
            this.lblPageContainerSelector.Text = "Page Container:";
            // 
            // cmbxPageContainerSelector
            // 
            this.cmbxPageContainerSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxPageContainerSelector.FormattingEnabled = true;
            this.cmbxPageContainerSelector.Location = new System.Drawing.Point(3, 19);
            this.cmbxPageContainerSelector.Name = "cmbxPageContainerSelector";
            this.cmbxPageContainerSelector.Size = new System.Drawing.Size(200, 21);
            this.cmbxPageContainerSelector.TabIndex = 1;
            this.cmbxPageContainerSelector.SelectedIndexChanged += new System.EventHandler(this.cmbxPageContainerSelector_SelectedIndexChanged);
            // 
            // flpPageSelector
            // 
            this.flpPageSelector.Controls.Add(this.lblPageSelector);
            this.flpPageSelector.Controls.Add(this.cmbxPageSelector);
            this.flpPageSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpPageSelector.Location = new System.Drawing.Point(217, 0);
            this.flpPageSelector.Margin = new System.Windows.Forms.Padding(0);
            this.flpPageSelector.Name = "flpPageSelector";
            this.flpPageSelector.Size = new System.Drawing.Size(217, 52);
            this.flpPageSelector.TabIndex = 2;
            // 
            // lblPageSelector
            // 
            this.lblPageSelector.AutoSize = true;
            this.lblPageSelector.Location = new System.Drawing.Point(2, 3);
            this.lblPageSelector.Margin = new System.Windows.Forms.Padding(2, 3, 2, 0);
            this.lblPageSelector.Name = "lblPageSelector";
            this.lblPageSelector.Size = new System.Drawing.Size(35, 13);
            this.lblPageSelector.TabIndex = 1;
            this.lblPageSelector.Text = "Page:";
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(200, 3);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 8;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // frmPageSelector
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(434, 81);
            this.ControlBox = false;
            this.Controls.Add(this.tlpLayout);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPageSelector";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Page Selector";
            this.tlpLayout.ResumeLayout(false);
            this.flpButtons.ResumeLayout(false);
            this.flpPageContainerSelector.ResumeLayout(false);
            this.flpPageContainerSelector.PerformLayout();
            this.flpPageSelector.ResumeLayout(false);
            this.flpPageSelector.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
