namespace BelteRel
{
    partial class frmVersionValidationConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.tlpInputPane = new System.Windows.Forms.TableLayoutPanel();
            this.lblInputs = new System.Windows.Forms.Label();
            this.dgvInputs = new System.Windows.Forms.DataGridView();
            this.flpInputButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnAddInput = new System.Windows.Forms.Button();
            this.btnSelectedInputID = new System.Windows.Forms.Button();
            this.flpFormButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tlpStatePane = new System.Windows.Forms.TableLayoutPanel();
            this.dgvExpressions = new System.Windows.Forms.DataGridView();
            this.lblExpression = new System.Windows.Forms.Label();
            this.flpStateButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.flpExpressionOperators = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOperatorTrue = new System.Windows.Forms.Button();
            this.btnOperatorFalse = new System.Windows.Forms.Button();
            this.btnOperatorAnd = new System.Windows.Forms.Button();
            this.btnOperatorOr = new System.Windows.Forms.Button();
            this.btnOperatorNot = new System.Windows.Forms.Button();
            this.btnOperatorEqual = new System.Windows.Forms.Button();
            this.btnOperatorNotEqual = new System.Windows.Forms.Button();
            this.btnOperatorLessThan = new System.Windows.Forms.Button();
            this.btnOperatorLessThanEqual = new System.Windows.Forms.Button();
            this.btnOperatorGreaterThan = new System.Windows.Forms.Button();
            this.btnOperatorGreaterThanEqual = new System.Windows.Forms.Button();
            this.btnOperatorLeftParenthesis = new System.Windows.Forms.Button();
            this.btnOperatorRightParenthesis = new System.Windows.Forms.Button();
            this.btnOperatorAddition = new System.Windows.Forms.Button();
            this.btnOperatorSubtraction = new System.Windows.Forms.Button();
            this.btnOperatorMultiplication = new System.Windows.Forms.Button();
            this.btnOperatorDivision = new System.Windows.Forms.Button();
            this.btnOperatorModulus = new System.Windows.Forms.Button();
            this.btnOperatorIIFFunction = new System.Windows.Forms.Button();
            this.mnuInputRowRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiInputMoveUp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiInputMoveDown = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRemoveInput = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tlpMain.SuspendLayout();
            this.tlpInputPane.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInputs)).BeginInit();
            this.flpInputButtons.SuspendLayout();
            this.flpFormButtons.SuspendLayout();
            this.tlpStatePane.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExpressions)).BeginInit();
            this.flpExpressionOperators.SuspendLayout();
            this.mnuInputRowRightClick.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 259F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.Controls.Add(this.tlpInputPane, 0, 0);
            this.tlpMain.Controls.Add(this.flpFormButtons, 0, 1);
            this.tlpMain.Controls.Add(this.tlpStatePane, 1, 0);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 2;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpMain.Size = new System.Drawing.Size(859, 461);
            this.tlpMain.TabIndex = 0;
            // 
            // tlpInputPane
            // 
            this.tlpInputPane.ColumnCount = 2;
            this.tlpInputPane.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpInputPane.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpInputPane.Controls.Add(this.lblInputs, 0, 0);
            this.tlpInputPane.Controls.Add(this.dgvInputs, 0, 1);
            this.tlpInputPane.Controls.Add(this.flpInputButtons, 1, 0);
            this.tlpInputPane.Controls.Add(this.btnSelectedInputID, 0, 2);
            this.tlpInputPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpInputPane.Location = new System.Drawing.Point(0, 0);
            this.tlpInputPane.Margin = new System.Windows.Forms.Padding(0);
            this.tlpInputPane.Name = "tlpInputPane";
            this.tlpInputPane.RowCount = 3;
            this.tlpInputPane.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInputPane.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpInputPane.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpInputPane.Size = new System.Drawing.Size(259, 433);
            this.tlpInputPane.TabIndex = 1;
            // 
            // lblInputs
            // 
            this.lblInputs.AutoSize = true;
            this.lblInputs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblInputs.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInputs.Location = new System.Drawing.Point(3, 0);
            this.lblInputs.Name = "lblInputs";
            this.lblInputs.Size = new System.Drawing.Size(123, 28);
            this.lblInputs.TabIndex = 0;
            this.lblInputs.Text = "Inputs";
            this.lblInputs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dgvInputs
            // 
            this.dgvInputs.AllowUserToAddRows = false;
            this.dgvInputs.AllowUserToDeleteRows = false;
            this.dgvInputs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tlpInputPane.SetColumnSpan(this.dgvInputs, 2);
            this.dgvInputs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvInputs.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvInputs.Location = new System.Drawing.Point(3, 31);
            this.dgvInputs.Name = "dgvInputs";
            this.dgvInputs.RowHeadersVisible = false;
            this.dgvInputs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvInputs.Size = new System.Drawing.Size(253, 371);
            this.dgvInputs.TabIndex = 2;
            this.dgvInputs.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvInputs_CellDoubleClick);
            this.dgvInputs.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvInputs_CellMouseClick);
            // 
            // flpInputButtons
            // 
            this.flpInputButtons.Controls.Add(this.btnAddInput);
            this.flpInputButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpInputButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpInputButtons.Location = new System.Drawing.Point(129, 0);
            this.flpInputButtons.Margin = new System.Windows.Forms.Padding(0);
            this.flpInputButtons.Name = "flpInputButtons";
            this.flpInputButtons.Size = new System.Drawing.Size(130, 28);
            this.flpInputButtons.TabIndex = 1;
            // 
            // btnAddInput
            // 
            this.btnAddInput.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAddInput.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAddInput.Location = new System.Drawing.Point(106, 3);
            this.btnAddInput.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnAddInput.Name = "btnAddInput";
            this.btnAddInput.Size = new System.Drawing.Size(22, 22);
            this.btnAddInput.TabIndex = 0;
            this.btnAddInput.Text = "+";
            this.btnAddInput.UseVisualStyleBackColor = true;
            this.btnAddInput.Click += new System.EventHandler(this.btnAddInput_Click);
            // 
            // btnSelectedInputID
            // 
            this.tlpInputPane.SetColumnSpan(this.btnSelectedInputID, 2);
            this.btnSelectedInputID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSelectedInputID.Location = new System.Drawing.Point(3, 408);
            this.btnSelectedInputID.Name = "btnSelectedInputID";
            this.btnSelectedInputID.Size = new System.Drawing.Size(253, 22);
            this.btnSelectedInputID.TabIndex = 3;
            this.btnSelectedInputID.UseVisualStyleBackColor = true;
            this.btnSelectedInputID.Click += new System.EventHandler(this.btnSelectedInputID_Click);
            // 
            // flpFormButtons
            // 
            this.tlpMain.SetColumnSpan(this.flpFormButtons, 2);
            this.flpFormButtons.Controls.Add(this.btnReset);
            this.flpFormButtons.Controls.Add(this.btnCancel);
            this.flpFormButtons.Controls.Add(this.btnOK);
            this.flpFormButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpFormButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpFormButtons.Location = new System.Drawing.Point(0, 433);
            this.flpFormButtons.Margin = new System.Windows.Forms.Padding(0);
            this.flpFormButtons.Name = "flpFormButtons";
            this.flpFormButtons.Size = new System.Drawing.Size(859, 28);
            this.flpFormButtons.TabIndex = 0;
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(781, 3);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 22);
            this.btnReset.TabIndex = 1;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(619, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 22);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tlpStatePane
            // 
            this.tlpStatePane.ColumnCount = 2;
            this.tlpStatePane.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpStatePane.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpStatePane.Controls.Add(this.dgvExpressions, 0, 1);
            this.tlpStatePane.Controls.Add(this.lblExpression, 0, 0);
            this.tlpStatePane.Controls.Add(this.flpStateButtons, 1, 0);
            this.tlpStatePane.Controls.Add(this.flpExpressionOperators, 0, 2);
            this.tlpStatePane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpStatePane.Location = new System.Drawing.Point(259, 0);
            this.tlpStatePane.Margin = new System.Windows.Forms.Padding(0);
            this.tlpStatePane.Name = "tlpStatePane";
            this.tlpStatePane.RowCount = 3;
            this.tlpStatePane.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpStatePane.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpStatePane.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tlpStatePane.Size = new System.Drawing.Size(600, 433);
            this.tlpStatePane.TabIndex = 2;
            // 
            // dgvExpressions
            // 
            this.dgvExpressions.AllowUserToAddRows = false;
            this.dgvExpressions.AllowUserToDeleteRows = false;
            this.dgvExpressions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tlpStatePane.SetColumnSpan(this.dgvExpressions, 2);
            this.dgvExpressions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvExpressions.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvExpressions.Location = new System.Drawing.Point(3, 31);
            this.dgvExpressions.Name = "dgvExpressions";
            this.dgvExpressions.RowHeadersVisible = false;
            this.dgvExpressions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvExpressions.Size = new System.Drawing.Size(594, 371);
            this.dgvExpressions.TabIndex = 3;
            this.dgvExpressions.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvExpressions_CellValueChanged);
            // 
            // lblExpression
            // 
            this.lblExpression.AutoSize = true;
            this.lblExpression.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblExpression.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblExpression.Location = new System.Drawing.Point(3, 0);
            this.lblExpression.Name = "lblExpression";
            this.lblExpression.Size = new System.Drawing.Size(294, 28);
            this.lblExpression.TabIndex = 0;
            this.lblExpression.Text = "Expression";
            this.lblExpression.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flpStateButtons
            // 
            this.flpStateButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpStateButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpStateButtons.Location = new System.Drawing.Point(300, 0);
            this.flpStateButtons.Margin = new System.Windows.Forms.Padding(0);
            this.flpStateButtons.Name = "flpStateButtons";
            this.flpStateButtons.Size = new System.Drawing.Size(300, 28);
            this.flpStateButtons.TabIndex = 0;
            // 
            // flpExpressionOperators
            // 
            this.tlpStatePane.SetColumnSpan(this.flpExpressionOperators, 2);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorTrue);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorFalse);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorAnd);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorOr);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorNot);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorEqual);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorNotEqual);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorLessThan);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorLessThanEqual);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorGreaterThan);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorGreaterThanEqual);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorLeftParenthesis);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorRightParenthesis);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorAddition);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorSubtraction);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorMultiplication);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorDivision);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorModulus);
            this.flpExpressionOperators.Controls.Add(this.btnOperatorIIFFunction);
            this.flpExpressionOperators.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpExpressionOperators.Location = new System.Drawing.Point(0, 405);
            this.flpExpressionOperators.Margin = new System.Windows.Forms.Padding(0);
            this.flpExpressionOperators.Name = "flpExpressionOperators";
            this.flpExpressionOperators.Size = new System.Drawing.Size(600, 28);
            this.flpExpressionOperators.TabIndex = 4;
            // 
            // btnOperatorTrue
            // 
            this.btnOperatorTrue.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorTrue.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorTrue.Location = new System.Drawing.Point(2, 3);
            this.btnOperatorTrue.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorTrue.Name = "btnOperatorTrue";
            this.btnOperatorTrue.Size = new System.Drawing.Size(38, 22);
            this.btnOperatorTrue.TabIndex = 16;
            this.btnOperatorTrue.Text = "true";
            this.btnOperatorTrue.UseVisualStyleBackColor = true;
            // 
            // btnOperatorFalse
            // 
            this.btnOperatorFalse.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorFalse.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorFalse.Location = new System.Drawing.Point(44, 3);
            this.btnOperatorFalse.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorFalse.Name = "btnOperatorFalse";
            this.btnOperatorFalse.Size = new System.Drawing.Size(44, 22);
            this.btnOperatorFalse.TabIndex = 17;
            this.btnOperatorFalse.Text = "false";
            this.btnOperatorFalse.UseVisualStyleBackColor = true;
            // 
            // btnOperatorAnd
            // 
            this.btnOperatorAnd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorAnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorAnd.Location = new System.Drawing.Point(92, 3);
            this.btnOperatorAnd.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorAnd.Name = "btnOperatorAnd";
            this.btnOperatorAnd.Size = new System.Drawing.Size(33, 22);
            this.btnOperatorAnd.TabIndex = 18;
            this.btnOperatorAnd.Text = "and";
            this.btnOperatorAnd.UseVisualStyleBackColor = true;
            // 
            // btnOperatorOr
            // 
            this.btnOperatorOr.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorOr.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorOr.Location = new System.Drawing.Point(129, 3);
            this.btnOperatorOr.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorOr.Name = "btnOperatorOr";
            this.btnOperatorOr.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorOr.TabIndex = 19;
            this.btnOperatorOr.Text = "or";
            this.btnOperatorOr.UseVisualStyleBackColor = true;
            // 
            // btnOperatorNot
            // 
            this.btnOperatorNot.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorNot.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorNot.Location = new System.Drawing.Point(155, 3);
            this.btnOperatorNot.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorNot.Name = "btnOperatorNot";
            this.btnOperatorNot.Size = new System.Drawing.Size(33, 22);
            this.btnOperatorNot.TabIndex = 20;
            this.btnOperatorNot.Text = "not";
            this.btnOperatorNot.UseVisualStyleBackColor = true;
            // 
            // btnOperatorEqual
            // 
            this.btnOperatorEqual.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorEqual.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorEqual.Location = new System.Drawing.Point(192, 3);
            this.btnOperatorEqual.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorEqual.Name = "btnOperatorEqual";
            this.btnOperatorEqual.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorEqual.TabIndex = 2;
            this.btnOperatorEqual.Text = "=";
            this.btnOperatorEqual.UseVisualStyleBackColor = true;
            // 
            // btnOperatorNotEqual
            // 
            this.btnOperatorNotEqual.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorNotEqual.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorNotEqual.Location = new System.Drawing.Point(218, 3);
            this.btnOperatorNotEqual.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorNotEqual.Name = "btnOperatorNotEqual";
            this.btnOperatorNotEqual.Size = new System.Drawing.Size(33, 22);
            this.btnOperatorNotEqual.TabIndex = 3;
            this.btnOperatorNotEqual.Text = "<>";
            this.btnOperatorNotEqual.UseVisualStyleBackColor = true;
            // 
            // btnOperatorLessThan
            // 
            this.btnOperatorLessThan.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorLessThan.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorLessThan.Location = new System.Drawing.Point(255, 3);
            this.btnOperatorLessThan.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorLessThan.Name = "btnOperatorLessThan";
            this.btnOperatorLessThan.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorLessThan.TabIndex = 4;
            this.btnOperatorLessThan.Text = "<";
            this.btnOperatorLessThan.UseVisualStyleBackColor = true;
            // 
            // btnOperatorLessThanEqual
            // 
            this.btnOperatorLessThanEqual.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorLessThanEqual.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorLessThanEqual.Location = new System.Drawing.Point(281, 3);
            this.btnOperatorLessThanEqual.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorLessThanEqual.Name = "btnOperatorLessThanEqual";
            this.btnOperatorLessThanEqual.Size = new System.Drawing.Size(33, 22);
            this.btnOperatorLessThanEqual.TabIndex = 6;
            this.btnOperatorLessThanEqual.Text = "<=";
            this.btnOperatorLessThanEqual.UseVisualStyleBackColor = true;
            // 
            // btnOperatorGreaterThan
            // 
            this.btnOperatorGreaterThan.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorGreaterThan.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorGreaterThan.Location = new System.Drawing.Point(318, 3);
            this.btnOperatorGreaterThan.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorGreaterThan.Name = "btnOperatorGreaterThan";
            this.btnOperatorGreaterThan.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorGreaterThan.TabIndex = 5;
            this.btnOperatorGreaterThan.Text = ">";
            this.btnOperatorGreaterThan.UseVisualStyleBackColor = true;
            // 
            // btnOperatorGreaterThanEqual
            // 
            this.btnOperatorGreaterThanEqual.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorGreaterThanEqual.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorGreaterThanEqual.Location = new System.Drawing.Point(344, 3);
            this.btnOperatorGreaterThanEqual.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorGreaterThanEqual.Name = "btnOperatorGreaterThanEqual";
            this.btnOperatorGreaterThanEqual.Size = new System.Drawing.Size(33, 22);
            this.btnOperatorGreaterThanEqual.TabIndex = 7;
            this.btnOperatorGreaterThanEqual.Text = ">=";
            this.btnOperatorGreaterThanEqual.UseVisualStyleBackColor = true;
            // 
            // btnOperatorLeftParenthesis
            // 
            this.btnOperatorLeftParenthesis.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorLeftParenthesis.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorLeftParenthesis.Location = new System.Drawing.Point(381, 3);
            this.btnOperatorLeftParenthesis.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorLeftParenthesis.Name = "btnOperatorLeftParenthesis";
            this.btnOperatorLeftParenthesis.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorLeftParenthesis.TabIndex = 13;
            this.btnOperatorLeftParenthesis.Text = "(";
            this.btnOperatorLeftParenthesis.UseVisualStyleBackColor = true;
            // 
            // btnOperatorRightParenthesis
            // 
            this.btnOperatorRightParenthesis.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorRightParenthesis.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorRightParenthesis.Location = new System.Drawing.Point(407, 3);
            this.btnOperatorRightParenthesis.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorRightParenthesis.Name = "btnOperatorRightParenthesis";
            this.btnOperatorRightParenthesis.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorRightParenthesis.TabIndex = 14;
            this.btnOperatorRightParenthesis.Text = ")";
            this.btnOperatorRightParenthesis.UseVisualStyleBackColor = true;
            // 
            // btnOperatorAddition
            // 
            this.btnOperatorAddition.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorAddition.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorAddition.Location = new System.Drawing.Point(433, 3);
            this.btnOperatorAddition.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorAddition.Name = "btnOperatorAddition";
            this.btnOperatorAddition.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorAddition.TabIndex = 8;
            this.btnOperatorAddition.Text = "+";
            this.btnOperatorAddition.UseVisualStyleBackColor = true;
            // 
            // btnOperatorSubtraction
            // 
            this.btnOperatorSubtraction.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorSubtraction.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorSubtraction.Location = new System.Drawing.Point(459, 3);
            this.btnOperatorSubtraction.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorSubtraction.Name = "btnOperatorSubtraction";
            this.btnOperatorSubtraction.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorSubtraction.TabIndex = 9;
            this.btnOperatorSubtraction.Text = "-";
            this.btnOperatorSubtraction.UseVisualStyleBackColor = true;
            // 
            // btnOperatorMultiplication
            // 
            this.btnOperatorMultiplication.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorMultiplication.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorMultiplication.Location = new System.Drawing.Point(485, 3);
            this.btnOperatorMultiplication.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorMultiplication.Name = "btnOperatorMultiplication";
            this.btnOperatorMultiplication.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorMultiplication.TabIndex = 10;
            this.btnOperatorMultiplication.Text = "*";
            this.btnOperatorMultiplication.UseVisualStyleBackColor = true;
            // 
            // btnOperatorDivision
            // 
            this.btnOperatorDivision.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorDivision.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorDivision.Location = new System.Drawing.Point(511, 3);
            this.btnOperatorDivision.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorDivision.Name = "btnOperatorDivision";
            this.btnOperatorDivision.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorDivision.TabIndex = 11;
            this.btnOperatorDivision.Text = "/";
            this.btnOperatorDivision.UseVisualStyleBackColor = true;
            // 
            // btnOperatorModulus
            // 
            this.btnOperatorModulus.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorModulus.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorModulus.Location = new System.Drawing.Point(537, 3);
            this.btnOperatorModulus.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorModulus.Name = "btnOperatorModulus";
            this.btnOperatorModulus.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorModulus.TabIndex = 12;
            this.btnOperatorModulus.Text = "%";
            this.btnOperatorModulus.UseVisualStyleBackColor = true;
            // 
            // btnOperatorIIFFunction
            // 
            this.btnOperatorIIFFunction.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOperatorIIFFunction.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOperatorIIFFunction.Location = new System.Drawing.Point(563, 3);
            this.btnOperatorIIFFunction.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.btnOperatorIIFFunction.Name = "btnOperatorIIFFunction";
            this.btnOperatorIIFFunction.Size = new System.Drawing.Size(22, 22);
            this.btnOperatorIIFFunction.TabIndex = 15;
            this.btnOperatorIIFFunction.Text = "IIF";
            this.btnOperatorIIFFunction.UseVisualStyleBackColor = true;
            // 
            // mnuInputRowRightClick
            // 
            this.mnuInputRowRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiInputMoveUp,
            this.tsmiInputMoveDown,
            this.tsmiRemoveInput});
            this.mnuInputRowRightClick.Name = "mnuInputRowRightClick";
            this.mnuInputRowRightClick.Size = new System.Drawing.Size(139, 70);
            // 
            // tsmiInputMoveUp
            // 
            this.tsmiInputMoveUp.Name = "tsmiInputMoveUp";
            this.tsmiInputMoveUp.Size = new System.Drawing.Size(138, 22);
            this.tsmiInputMoveUp.Text = "Move Up";
            this.tsmiInputMoveUp.Click += new System.EventHandler(this.tsmiInputMoveUp_Click);
            // 
            // tsmiInputMoveDown
            // 
            this.tsmiInputMoveDown.Name = "tsmiInputMoveDown";
            this.tsmiInputMoveDown.Size = new System.Drawing.Size(138, 22);
            this.tsmiInputMoveDown.Text = "Move Down";
            this.tsmiInputMoveDown.Click += new System.EventHandler(this.tsmiInputMoveDown_Click);
            // 
            // tsmiRemoveInput
            // 
            this.tsmiRemoveInput.Name = "tsmiRemoveInput";
            this.tsmiRemoveInput.Size = new System.Drawing.Size(138, 22);
            this.tsmiRemoveInput.Text = "Remove";
            this.tsmiRemoveInput.Click += new System.EventHandler(this.tsmiRemoveInput_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(700, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmVersionValidationConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(859, 461);
            this.Controls.Add(this.tlpMain);
            this.Name = "frmVersionValidationConfig";
            this.Text = "Version Validation Configuration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmVersionValidationConfig_FormClosing);
            this.Shown += new System.EventHandler(this.frmVersionValidationConfig_Shown);
            this.tlpMain.ResumeLayout(false);
            this.tlpInputPane.ResumeLayout(false);
            this.tlpInputPane.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvInputs)).EndInit();
            this.flpInputButtons.ResumeLayout(false);
            this.flpFormButtons.ResumeLayout(false);
            this.tlpStatePane.ResumeLayout(false);
            this.tlpStatePane.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExpressions)).EndInit();
            this.flpExpressionOperators.ResumeLayout(false);
            this.mnuInputRowRightClick.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.FlowLayoutPanel flpFormButtons;
        private System.Windows.Forms.TableLayoutPanel tlpInputPane;
        private System.Windows.Forms.Label lblInputs;
        private System.Windows.Forms.FlowLayoutPanel flpInputButtons;
        private System.Windows.Forms.TableLayoutPanel tlpStatePane;
        private System.Windows.Forms.Label lblExpression;
        private System.Windows.Forms.FlowLayoutPanel flpStateButtons;
        private System.Windows.Forms.Button btnAddInput;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.DataGridView dgvInputs;
        private System.Windows.Forms.DataGridView dgvExpressions;
        private System.Windows.Forms.FlowLayoutPanel flpExpressionOperators;
        private System.Windows.Forms.Button btnOperatorEqual;
        private System.Windows.Forms.Button btnOperatorNotEqual;
        private System.Windows.Forms.Button btnOperatorLessThan;
        private System.Windows.Forms.Button btnOperatorGreaterThan;
        private System.Windows.Forms.Button btnOperatorLessThanEqual;
        private System.Windows.Forms.Button btnOperatorGreaterThanEqual;
        private System.Windows.Forms.Button btnOperatorAddition;
        private System.Windows.Forms.Button btnOperatorSubtraction;
        private System.Windows.Forms.Button btnOperatorMultiplication;
        private System.Windows.Forms.Button btnOperatorDivision;
        private System.Windows.Forms.Button btnOperatorModulus;
        private System.Windows.Forms.Button btnOperatorLeftParenthesis;
        private System.Windows.Forms.Button btnOperatorRightParenthesis;
        private System.Windows.Forms.Button btnOperatorIIFFunction;
        private System.Windows.Forms.ContextMenuStrip mnuInputRowRightClick;
        private System.Windows.Forms.ToolStripMenuItem tsmiRemoveInput;
        private System.Windows.Forms.Button btnOperatorTrue;
        private System.Windows.Forms.Button btnOperatorFalse;
        private System.Windows.Forms.Button btnOperatorAnd;
        private System.Windows.Forms.Button btnOperatorOr;
        private System.Windows.Forms.Button btnOperatorNot;
        private System.Windows.Forms.Button btnSelectedInputID;
        private System.Windows.Forms.ToolStripMenuItem tsmiInputMoveUp;
        private System.Windows.Forms.ToolStripMenuItem tsmiInputMoveDown;
        private System.Windows.Forms.Button btnCancel;
    }
}
