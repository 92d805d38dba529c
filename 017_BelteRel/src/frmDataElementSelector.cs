using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Picks one data element, from one device or from all devices, as a tree of device, data
    /// container, structure and element; SelectedDataLink holds the choice after OK.
    /// </summary>
    public class frmDataElementSelector : Form
    {
        private TreeView tvElements;
        private Button btnOK;
        private Button btnCancel;

        private DeviceManager DeviceManager;
        public DataElementLink SelectedDataLink = null;

        /// <summary>Offers the elements of the one device.</summary>
        public frmDataElementSelector(KnightDevice Device, DataElementLink CurrentLink)
            : this(Device.ProjectManager.DeviceManager, new List<KnightDevice> { Device }, CurrentLink)
        {
        }

        /// <summary>Offers the elements of every device.</summary>
        public frmDataElementSelector(DeviceManager DeviceManager, DataElementLink CurrentLink)
            : this(DeviceManager, DeviceManager.DeviceList, CurrentLink)
        {
        }

        private frmDataElementSelector(DeviceManager DeviceManager, List<KnightDevice> Devices, DataElementLink CurrentLink)
        {
            this.DeviceManager = DeviceManager;
            SelectedDataLink = CurrentLink;

            InitializeComponent();

            // Each element node carries its link; the current link's node starts selected
            foreach (KnightDevice Device in Devices)
            {
                TreeNode DeviceNode = tvElements.Nodes.Add(Device.Name);
                foreach (DataStructureContainer Container in Device.DataStructureContainers)
                {
                    TreeNode ContainerNode = DeviceNode.Nodes.Add(Container.Name);
                    foreach (DataStructure Structure in Container.DataStructures)
                    {
                        TreeNode StructureNode = ContainerNode.Nodes.Add(Structure.Name);
                        for (int i = 0; i < Structure.DataElements.Count; i++)
                        {
                            DataElement Element = Structure.DataElements[i];
                            TreeNode ElementNode = StructureNode.Nodes.Add("[" + i + "] " + Element.Description);
                            ElementNode.Tag = new DataElementLink(DeviceManager, Device.Name, Container.Name, Structure.Name, i);
                            if (CurrentLink != null && CurrentLink.LinkID == ((DataElementLink)ElementNode.Tag).LinkID)
                            {
                                tvElements.SelectedNode = ElementNode;
                            }
                        }
                    }
                }
            }
            if (tvElements.SelectedNode != null) tvElements.SelectedNode.EnsureVisible();
            UpdateOKButton();

        }

        private void UpdateOKButton()
        {
            btnOK.Enabled = tvElements.SelectedNode?.Tag is DataElementLink;
        }

        private void tvElements_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateOKButton();
        }

        private void tvElements_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Tag is DataElementLink) btnOK.PerformClick();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SelectedDataLink = (DataElementLink)tvElements.SelectedNode.Tag;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.tvElements = new TreeView();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // tvElements
            // 
            this.tvElements.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tvElements.HideSelection = false;
            this.tvElements.Location = new Point(12, 12);
            this.tvElements.Name = "tvElements";
            this.tvElements.Size = new Size(360, 380);
            this.tvElements.TabIndex = 0;
            this.tvElements.AfterSelect += new TreeViewEventHandler(this.tvElements_AfterSelect);
            this.tvElements.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.tvElements_NodeMouseDoubleClick);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(216, 402);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(297, 402);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmDataElementSelector
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 437);
            this.Controls.Add(this.tvElements);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.Name = "frmDataElementSelector";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select Data Element";
            this.ResumeLayout(false);
        }
    }
}
