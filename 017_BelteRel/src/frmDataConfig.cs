using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Configures a data structure (a modal dialog): its kind, size, page ID, commit need and,
    /// for an array, the address, data type, access, input style and display format it shares;
    /// per element the description, limits and offline value, and for a collection the
    /// element's own address, data type, access, input style and display format.
    /// </summary>
    public class frmDataConfig : KnightForm
    {
        private enum ColumnIndex { Index, Description, Address, DataType, Access, InputStyle, DisplayFormat, LowerLimit, UpperLimit, Value }

        private DataStructure Structure;

        private ComboBox cmbxType;
        private NumericUpDown nudSize;
        private TextBox txtPageID;
        private CheckBox chkbxCommitRequired;
        private TextBox txtAddress;
        private ComboBox cmbxDataType;
        private ComboBox cmbxAccess;
        private ComboBox cmbxInputStyle;
        private TextBox txtDisplayFormat;
        private DataGridView dgvElements;
        private Button btnApply;
        private Button btnClose;

        public frmDataConfig(WorkspaceManager WorkspaceManager, DataStructure Structure) : base(WorkspaceManager)
        {
            this.Structure = Structure;

            InitializeComponent();

            Rename();
            PopulateControls();

            Utilities.SetFormStartPosition(this, WorkspaceManager.MainForm);
            ShowDialog();
        }

        public void Rename()
        {
            Text = "Data Config - " + Structure.ParentDevice?.Name + " - " + Structure.ParentContainer.Name + ":" + Structure.Name;
        }

        private void PopulateControls()
        {
            cmbxType.SelectedItem = Utilities.StringFromDataStructureType(Structure.Type);
            nudSize.Value = Math.Max(Structure.Size, 0);
            txtPageID.Text = Structure.PageID;
            chkbxCommitRequired.Checked = Structure.CommitRequired;
            txtAddress.Text = Structure.Address;
            cmbxDataType.SelectedItem = Utilities.StringFromDataType(Structure.DataType, Structure.ParentDevice.Protocol);
            cmbxAccess.SelectedItem = Utilities.StringFromDataAccessLevel(Structure.Access);
            cmbxInputStyle.SelectedItem = Utilities.StringFromDataInputStyle(Structure.InputStyle);
            txtDisplayFormat.Text = Structure.DisplayFormat;
            PopulateElementTable();
        }

        private void PopulateElementTable()
        {
            bool Collection = (cmbxType.SelectedItem as string) == "Collection";
            foreach (ColumnIndex C in new[] { ColumnIndex.Address, ColumnIndex.DataType, ColumnIndex.Access, ColumnIndex.InputStyle, ColumnIndex.DisplayFormat })
                dgvElements.Columns[(int)C].Visible = Collection;
            txtAddress.Enabled = cmbxDataType.Enabled = cmbxAccess.Enabled = cmbxInputStyle.Enabled = txtDisplayFormat.Enabled = !Collection;

            dgvElements.Rows.Clear();
            foreach (DataElement Element in Structure.DataElements)
            {
                dgvElements.Rows.Add(Element.Index.ToString(), Element.Description, Element.Address, Utilities.StringFromDataType(Element.DataType, Structure.ParentDevice.Protocol),
                    Utilities.StringFromDataAccessLevel(Element.Access), Utilities.StringFromDataInputStyle(Element.InputStyle), Element.DisplayFormat,
                    Element.LowerLimit, Element.UpperLimit, Element.OfflineValue);
            }
        }

        private string Cell(DataGridViewRow Row, ColumnIndex Column)
        {
            return Row.Cells[(int)Column].Value as string ?? "";
        }

        /// <summary>
        /// Writes the dialog into the structure: structure settings first (the size makes or drops
        /// elements), then each element's own.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            Structure.Type = Utilities.DataStructureTypeFromString(cmbxType.SelectedItem as string);
            Structure.PageID = txtPageID.Text == "" ? "0" : txtPageID.Text;
            Structure.CommitRequired = chkbxCommitRequired.Checked;
            if (Structure.Type == DataStructureType.Array)
            {
                Structure.Address = txtAddress.Text;
                Structure.DataType = Utilities.DataTypeFromString(cmbxDataType.SelectedItem as string);
                Structure.Access = Utilities.DataAccessLevelFromString(cmbxAccess.SelectedItem as string);
                Structure.InputStyle = Utilities.DataInputStyleFromString(cmbxInputStyle.SelectedItem as string);
                Structure.DisplayFormat = txtDisplayFormat.Text;
            }

            foreach (DataGridViewRow Row in dgvElements.Rows)
            {
                if (Row.Index >= Structure.DataElements.Count) break;
                DataElement Element = Structure.DataElements[Row.Index];
                Element.Description = Cell(Row, ColumnIndex.Description);
                if (Structure.Type == DataStructureType.Collection)
                {
                    Element.DataType = Utilities.DataTypeFromString(Cell(Row, ColumnIndex.DataType));
                    Element.Address = Cell(Row, ColumnIndex.Address);
                    Element.Access = Utilities.DataAccessLevelFromString(Cell(Row, ColumnIndex.Access));
                    Element.InputStyle = Utilities.DataInputStyleFromString(Cell(Row, ColumnIndex.InputStyle));
                    Element.DisplayFormat = Cell(Row, ColumnIndex.DisplayFormat);
                }
                Element.LowerLimit = Cell(Row, ColumnIndex.LowerLimit);
                Element.UpperLimit = Cell(Row, ColumnIndex.UpperLimit);
                Element.OfflineValue = Cell(Row, ColumnIndex.Value);
            }

            // Size last: new elements take the structure's settings
            Structure.Size = (int)nudSize.Value;
            Structure.InitializeClientData();
            PopulateElementTable();
        }

        private static ComboBox NewComboBox(int X, int Y, params string[] Items)
        {
            ComboBox Box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(X, Y), Size = new Size(110, 21) };
            Box.Items.AddRange(Items);
            return Box;
        }

        private void InitializeComponent()
        {
            string[] DataTypes = Utilities.GetSupportedDataTypes(Structure.ParentDevice.Protocol).Select(T => Utilities.StringFromDataType(T, Structure.ParentDevice.Protocol)).ToArray();
            string[] AccessLevels = Utilities.GetAllDataAccessLevels().Select(Utilities.StringFromDataAccessLevel).ToArray();
            string[] InputStyles = Utilities.GetAllDataInputStyles().Select(Utilities.StringFromDataInputStyle).ToArray();
            Panel pnlStructure = new Panel { Dock = DockStyle.Top, Height = 92 };
            this.cmbxType = NewComboBox(90, 8, "Array", "Collection");
            this.nudSize = new NumericUpDown { Location = new Point(300, 8), Size = new Size(80, 20), Maximum = 100000, Name = "nudSize" };
            this.txtPageID = new TextBox { Location = new Point(470, 8), Size = new Size(60, 20), Name = "txtPageID" };
            this.chkbxCommitRequired = new CheckBox { Location = new Point(550, 8), AutoSize = true, Text = "Commit required" };
            this.txtAddress = new TextBox { Location = new Point(90, 36), Size = new Size(110, 20), Name = "txtAddress" };
            this.cmbxDataType = NewComboBox(300, 36, DataTypes);
            this.cmbxAccess = NewComboBox(470, 36, AccessLevels);
            this.cmbxInputStyle = NewComboBox(90, 64, InputStyles);
            this.txtDisplayFormat = new TextBox { Location = new Point(300, 64), Size = new Size(110, 20), Name = "txtDisplayFormat" };
            pnlStructure.Controls.AddRange(new Control[]
            {
                new Label { Text = "Type:", Location = new Point(8, 11), AutoSize = true }, this.cmbxType,
                new Label { Text = "Size:", Location = new Point(220, 11), AutoSize = true }, this.nudSize,
                new Label { Text = "Page ID:", Location = new Point(400, 11), AutoSize = true }, this.txtPageID, this.chkbxCommitRequired,
                new Label { Text = "Address:", Location = new Point(8, 39), AutoSize = true }, this.txtAddress,
                new Label { Text = "Data type:", Location = new Point(220, 39), AutoSize = true }, this.cmbxDataType,
                new Label { Text = "Access:", Location = new Point(400, 39), AutoSize = true }, this.cmbxAccess,
                new Label { Text = "Input style:", Location = new Point(8, 67), AutoSize = true }, this.cmbxInputStyle,
                new Label { Text = "Format:", Location = new Point(220, 67), AutoSize = true }, this.txtDisplayFormat,
            });
            this.cmbxType.SelectedIndexChanged += (s, e) => PopulateElementTable();

            this.dgvElements = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, Name = "dgvElements" };
            this.dgvElements.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Index", ReadOnly = true, Width = 50 });
            this.dgvElements.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Description", Width = 200 });
            this.dgvElements.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Address" });
            DataGridViewComboBoxColumn DataTypeColumn = new DataGridViewComboBoxColumn { HeaderText = "Data Type" };
            DataTypeColumn.Items.AddRange(DataTypes);
            this.dgvElements.Columns.Add(DataTypeColumn);
            DataGridViewComboBoxColumn AccessColumn = new DataGridViewComboBoxColumn { HeaderText = "Access" };
            AccessColumn.Items.AddRange(AccessLevels);
            this.dgvElements.Columns.Add(AccessColumn);
            DataGridViewComboBoxColumn InputStyleColumn = new DataGridViewComboBoxColumn { HeaderText = "Input Style" };
            InputStyleColumn.Items.AddRange(InputStyles);
            this.dgvElements.Columns.Add(InputStyleColumn);
            this.dgvElements.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Format" });
            this.dgvElements.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Lower Limit" });
            this.dgvElements.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Upper Limit" });
            this.dgvElements.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Value" });

            this.btnApply = new Button { Text = "Apply", Size = new Size(75, 23), Anchor = AnchorStyles.Right | AnchorStyles.Top, UseVisualStyleBackColor = true };
            this.btnClose = new Button { Text = "Close", Size = new Size(75, 23), Anchor = AnchorStyles.Right | AnchorStyles.Top, DialogResult = DialogResult.Cancel, UseVisualStyleBackColor = true };
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            pnlButtons.Controls.Add(this.btnClose);
            pnlButtons.Controls.Add(this.btnApply);
            this.btnApply.Click += new EventHandler(this.btnApply_Click);

            this.SuspendLayout();
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(900, 500);
            this.Controls.Add(this.dgvElements);
            this.Controls.Add(pnlStructure);
            this.Controls.Add(pnlButtons);
            this.Name = "frmDataConfig";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
    }
}
