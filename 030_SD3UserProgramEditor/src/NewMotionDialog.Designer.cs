namespace SD3UserProgramEditor
{
    partial class NewMotionDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MotionNameBox = new System.Windows.Forms.TextBox();
            this.MotionTypeSelection = new System.Windows.Forms.ComboBox();
            this.Common = new System.Windows.Forms.CheckBox();
            this.Button2Source = new System.Windows.Forms.ComboBox();
            this.Binary = new System.Windows.Forms.CheckBox();
            this.Button1Source = new System.Windows.Forms.ComboBox();
            this.Ok = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.CommonButtonSource = new System.Windows.Forms.ComboBox();
            this.MotionTemplateSelection = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.AirOkPs = new System.Windows.Forms.CheckBox();
            this.AirOkPsSource = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // MotionNameBox
            // 
            this.MotionNameBox.Location = new System.Drawing.Point(174, 12);
            this.MotionNameBox.Name = "DriveNameBox";
            this.MotionNameBox.Size = new System.Drawing.Size(250, 20);
            this.MotionNameBox.TabIndex = 0;
            this.MotionNameBox.Text = "UnnamedMotion";
            // 
            // MotionTypeSelection
            // 
            this.MotionTypeSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MotionTypeSelection.FormattingEnabled = true;
            this.MotionTypeSelection.Location = new System.Drawing.Point(174, 65);
            this.MotionTypeSelection.Name = "MotionType";
            this.MotionTypeSelection.Size = new System.Drawing.Size(250, 21);
            this.MotionTypeSelection.TabIndex = 1;
            // 
            // Common
            // 
            this.Common.AutoSize = true;
            this.Common.Checked = true;
            this.Common.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Common.Location = new System.Drawing.Point(12, 148);
            this.Common.Name = "Common";
            this.Common.Size = new System.Drawing.Size(101, 17);
            this.Common.TabIndex = 4;
            this.Common.Text = "Common Button";
            this.Common.UseVisualStyleBackColor = true;
            this.Common.CheckedChanged += new System.EventHandler(this.Common_CheckedChanged);
            // 
            // Button2Source
            // 
            this.Button2Source.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Button2Source.FormattingEnabled = true;
            this.Button2Source.Items.AddRange(new object[] {
            "<default>"});
            this.Button2Source.Location = new System.Drawing.Point(174, 119);
            this.Button2Source.Name = "Button2Source";
            this.Button2Source.Size = new System.Drawing.Size(250, 21);
            this.Button2Source.TabIndex = 5;
            // 
            // Binary
            // 
            this.Binary.AutoSize = true;
            this.Binary.Location = new System.Drawing.Point(12, 94);
            this.Binary.Name = "Binary";
            this.Binary.Size = new System.Drawing.Size(55, 17);
            this.Binary.TabIndex = 6;
            this.Binary.Text = "Binary";
            this.Binary.UseVisualStyleBackColor = true;
            this.Binary.CheckedChanged += new System.EventHandler(this.Binary_CheckedChanged);
            // 
            // Button1Source
            // 
            this.Button1Source.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Button1Source.FormattingEnabled = true;
            this.Button1Source.Items.AddRange(new object[] {
            "<default>"});
            this.Button1Source.Location = new System.Drawing.Point(174, 92);
            this.Button1Source.Name = "Button1Source";
            this.Button1Source.Size = new System.Drawing.Size(250, 21);
            this.Button1Source.TabIndex = 7;
            // 
            // Ok
            // 
            this.Ok.Location = new System.Drawing.Point(81, 216);
            this.Ok.Name = "Ok";
            this.Ok.Size = new System.Drawing.Size(75, 23);
            this.Ok.TabIndex = 8;
            this.Ok.Text = "OK";
            this.Ok.UseVisualStyleBackColor = true;
            this.Ok.Click += new System.EventHandler(this.Ok_Click);
            // 
            // Cancel
            // 
            this.Cancel.Location = new System.Drawing.Point(251, 216);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 9;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // CommonButtonSource
            // 
            this.CommonButtonSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CommonButtonSource.FormattingEnabled = true;
            this.CommonButtonSource.Items.AddRange(new object[] {
            "<default>"});
            this.CommonButtonSource.Location = new System.Drawing.Point(174, 146);
            this.CommonButtonSource.Name = "CommonButtonSource";
            this.CommonButtonSource.Size = new System.Drawing.Size(250, 21);
            this.CommonButtonSource.TabIndex = 10;
            // 
            // MotionTemplateSelection
            // 
            this.MotionTemplateSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.MotionTemplateSelection.FormattingEnabled = true;
            this.MotionTemplateSelection.Items.AddRange(new object[] {
            "None",
            "Clamp (Maintained)",
            "Rotate (Maintained)",
            "Tilt (Maintained)",
            "Clamp (Jog)",
            "Rotate (Jog)",
            "Tilt (Jog)",
            "Brake"});
            this.MotionTemplateSelection.Location = new System.Drawing.Point(174, 38);
            this.MotionTemplateSelection.Name = "MotionTemplateSelection";
            this.MotionTemplateSelection.Size = new System.Drawing.Size(250, 21);
            this.MotionTemplateSelection.TabIndex = 11;
            this.MotionTemplateSelection.SelectedIndexChanged += new System.EventHandler(this.MotionTemplateSelection_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Motion Name";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Template";
            // 
            // AirOkPs
            // 
            this.AirOkPs.AutoSize = true;
            this.AirOkPs.Checked = true;
            this.AirOkPs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AirOkPs.Location = new System.Drawing.Point(12, 171);
            this.AirOkPs.Name = "AirOkPs";
            this.AirOkPs.Size = new System.Drawing.Size(55, 17);
            this.AirOkPs.TabIndex = 20;
            this.AirOkPs.Text = "Air PS";
            this.AirOkPs.UseVisualStyleBackColor = true;
            this.AirOkPs.CheckedChanged += new System.EventHandler(this.AirOkPs_CheckedChanged);
            // 
            // AirOkPsSource
            // 
            this.AirOkPsSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AirOkPsSource.FormattingEnabled = true;
            this.AirOkPsSource.Items.AddRange(new object[] {
            "<default>"});
            this.AirOkPsSource.Location = new System.Drawing.Point(174, 173);
            this.AirOkPsSource.Name = "AirOkPsSource";
            this.AirOkPsSource.Size = new System.Drawing.Size(250, 21);
            this.AirOkPsSource.TabIndex = 21;
            // 
            // NewMotionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(436, 247);
            this.Controls.Add(this.AirOkPsSource);
            this.Controls.Add(this.AirOkPs);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.MotionTemplateSelection);
            this.Controls.Add(this.CommonButtonSource);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Ok);
            this.Controls.Add(this.Button1Source);
            this.Controls.Add(this.Binary);
            this.Controls.Add(this.Button2Source);
            this.Controls.Add(this.Common);
            this.Controls.Add(this.MotionTypeSelection);
            this.Controls.Add(this.MotionNameBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "NewMotionDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New Motion";
            this.Load += new System.EventHandler(this.NewMotionDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox MotionNameBox;
        private System.Windows.Forms.ComboBox MotionTypeSelection;
        private System.Windows.Forms.CheckBox Common;
        private System.Windows.Forms.ComboBox Button2Source;
        private System.Windows.Forms.CheckBox Binary;
        private System.Windows.Forms.ComboBox Button1Source;
        private System.Windows.Forms.Button Ok;
        private System.Windows.Forms.Button Cancel;
        private System.Windows.Forms.ComboBox CommonButtonSource;
        private System.Windows.Forms.ComboBox MotionTemplateSelection;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox AirOkPs;
        private System.Windows.Forms.ComboBox AirOkPsSource;
    }
}
