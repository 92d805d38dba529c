namespace UiElements
{
	partial class PreferenceChangeDialog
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferenceChangeDialog));
			this.PreferencesTabContainer = new System.Windows.Forms.TabControl();
			this.EditorThemeOptions = new System.Windows.Forms.TabPage();
			this.TextFont = new System.Windows.Forms.GroupBox();
			this.SelectedFontInfo = new System.Windows.Forms.TextBox();
			this.FontSelect = new System.Windows.Forms.Button();
			this.EditorExample = new System.Windows.Forms.TabControl();
			this.ExampleEditor = new UiElements.CodeEditorTab();
			this.TextColors = new System.Windows.Forms.GroupBox();
			this.SelectBackColor = new System.Windows.Forms.Button();
			this.QuoteColor = new System.Windows.Forms.Label();
			this.EditorBackColor = new System.Windows.Forms.Label();
			this.SelectQuoteColor = new System.Windows.Forms.Button();
			this.SelectForeColor = new System.Windows.Forms.Button();
			this.ExtraCommentColor = new System.Windows.Forms.Label();
			this.EditorForeColor = new System.Windows.Forms.Label();
			this.SelectExtraCommentColor = new System.Windows.Forms.Button();
			this.CommentColor = new System.Windows.Forms.Label();
			this.SelectKeywordColor = new System.Windows.Forms.Button();
			this.PredefColor = new System.Windows.Forms.Label();
			this.SelectCommentColor = new System.Windows.Forms.Button();
			this.KeywordColor = new System.Windows.Forms.Label();
			this.MacroColor = new System.Windows.Forms.Label();
			this.SelectMacroColor = new System.Windows.Forms.Button();
			this.SelectPredefColor = new System.Windows.Forms.Button();
			this.PreferencesTabContainer.SuspendLayout();
			this.EditorThemeOptions.SuspendLayout();
			this.TextFont.SuspendLayout();
			this.EditorExample.SuspendLayout();
			this.TextColors.SuspendLayout();
			this.SuspendLayout();
			// 
			// PreferencesTabContainer
			// 
			this.PreferencesTabContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.PreferencesTabContainer.Controls.Add(this.EditorThemeOptions);
			this.PreferencesTabContainer.Location = new System.Drawing.Point(12, 12);
			this.PreferencesTabContainer.Name = "PreferencesTabContainer";
			this.PreferencesTabContainer.SelectedIndex = 0;
			this.PreferencesTabContainer.Size = new System.Drawing.Size(608, 348);
			this.PreferencesTabContainer.TabIndex = 0;
			// 
			// EditorThemeOptions
			// 
			this.EditorThemeOptions.Controls.Add(this.TextFont);
			this.EditorThemeOptions.Controls.Add(this.EditorExample);
			this.EditorThemeOptions.Controls.Add(this.TextColors);
			this.EditorThemeOptions.Location = new System.Drawing.Point(4, 22);
			this.EditorThemeOptions.Name = "EditorThemeOptions";
			this.EditorThemeOptions.Padding = new System.Windows.Forms.Padding(3);
			this.EditorThemeOptions.Size = new System.Drawing.Size(600, 322);
			this.EditorThemeOptions.TabIndex = 0;
			this.EditorThemeOptions.Text = "Editor Theme";
			this.EditorThemeOptions.UseVisualStyleBackColor = true;
			// 
			// TextFont
			// 
			this.TextFont.Controls.Add(this.SelectedFontInfo);
			this.TextFont.Controls.Add(this.FontSelect);
			this.TextFont.Location = new System.Drawing.Point(6, 266);
			this.TextFont.Name = "TextFont";
			this.TextFont.Size = new System.Drawing.Size(297, 50);
			this.TextFont.TabIndex = 20;
			this.TextFont.TabStop = false;
			this.TextFont.Text = "Text Font";
			// 
			// SelectedFontInfo
			// 
			this.SelectedFontInfo.Location = new System.Drawing.Point(42, 23);
			this.SelectedFontInfo.Name = "SelectedFontInfo";
			this.SelectedFontInfo.ReadOnly = true;
			this.SelectedFontInfo.Size = new System.Drawing.Size(249, 20);
			this.SelectedFontInfo.TabIndex = 1;
			// 
			// FontSelect
			// 
			this.FontSelect.Location = new System.Drawing.Point(6, 21);
			this.FontSelect.Name = "FontSelect";
			this.FontSelect.Size = new System.Drawing.Size(26, 23);
			this.FontSelect.TabIndex = 0;
			this.FontSelect.Text = "...";
			this.FontSelect.UseVisualStyleBackColor = true;
			this.FontSelect.Click += new System.EventHandler(this.FontSelect_Click);
			// 
			// EditorExample
			// 
			this.EditorExample.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.EditorExample.Controls.Add(this.ExampleEditor);
			this.EditorExample.Location = new System.Drawing.Point(309, 6);
			this.EditorExample.Name = "EditorExample";
			this.EditorExample.SelectedIndex = 0;
			this.EditorExample.Size = new System.Drawing.Size(285, 310);
			this.EditorExample.TabIndex = 19;
			// 
			// ExampleEditor
			// 
			this.ExampleEditor.Code = "#define something\n\nvoid main()\n{\n\tint test;\n\n\tfor (test = 0; test < 22; test" +
	"++)\n\t{\n\t\t//comment\n\t\t///other comment\n\t\t\"Quoted String\"\n\t\tTON(a, b, c);" +
	"\n\t\tServo.InFloatMode = false;\n\t}\n}\n";
			this.ExampleEditor.EditorContextMenuStrip = null;
			this.ExampleEditor.Location = new System.Drawing.Point(4, 22);
			this.ExampleEditor.Name = "ExampleEditor";
			this.ExampleEditor.RtfCode = resources.GetString("ExampleEditor.RtfCode");
			this.ExampleEditor.Size = new System.Drawing.Size(277, 284);
			this.ExampleEditor.TabIndex = 0;
			this.ExampleEditor.Text = "Example Text";
			this.ExampleEditor.UseVisualStyleBackColor = true;
			// 
			// TextColors
			// 
			this.TextColors.Controls.Add(this.SelectBackColor);
			this.TextColors.Controls.Add(this.QuoteColor);
			this.TextColors.Controls.Add(this.EditorBackColor);
			this.TextColors.Controls.Add(this.SelectQuoteColor);
			this.TextColors.Controls.Add(this.SelectForeColor);
			this.TextColors.Controls.Add(this.ExtraCommentColor);
			this.TextColors.Controls.Add(this.EditorForeColor);
			this.TextColors.Controls.Add(this.SelectExtraCommentColor);
			this.TextColors.Controls.Add(this.CommentColor);
			this.TextColors.Controls.Add(this.SelectKeywordColor);
			this.TextColors.Controls.Add(this.PredefColor);
			this.TextColors.Controls.Add(this.SelectCommentColor);
			this.TextColors.Controls.Add(this.KeywordColor);
			this.TextColors.Controls.Add(this.MacroColor);
			this.TextColors.Controls.Add(this.SelectMacroColor);
			this.TextColors.Controls.Add(this.SelectPredefColor);
			this.TextColors.Location = new System.Drawing.Point(6, 6);
			this.TextColors.Name = "TextColors";
			this.TextColors.Size = new System.Drawing.Size(297, 254);
			this.TextColors.TabIndex = 18;
			this.TextColors.TabStop = false;
			this.TextColors.Text = "Text Colors";
			// 
			// SelectBackColor
			// 
			this.SelectBackColor.BackColor = System.Drawing.Color.White;
			this.SelectBackColor.Location = new System.Drawing.Point(6, 19);
			this.SelectBackColor.Name = "SelectBackColor";
			this.SelectBackColor.Size = new System.Drawing.Size(26, 23);
			this.SelectBackColor.TabIndex = 1;
			this.SelectBackColor.UseVisualStyleBackColor = false;
			this.SelectBackColor.Click += new System.EventHandler(this.SelectBackColor_Click);
			// 
			// QuoteColor
			// 
			this.QuoteColor.AutoSize = true;
			this.QuoteColor.Location = new System.Drawing.Point(38, 227);
			this.QuoteColor.Name = "QuoteColor";
			this.QuoteColor.Size = new System.Drawing.Size(127, 13);
			this.QuoteColor.TabIndex = 17;
			this.QuoteColor.Text = "Strings, Character Literals";
			// 
			// EditorBackColor
			// 
			this.EditorBackColor.AutoSize = true;
			this.EditorBackColor.Location = new System.Drawing.Point(38, 24);
			this.EditorBackColor.Name = "EditorBackColor";
			this.EditorBackColor.Size = new System.Drawing.Size(92, 13);
			this.EditorBackColor.TabIndex = 9;
			this.EditorBackColor.Text = "Background Color";
			// 
			// SelectQuoteColor
			// 
			this.SelectQuoteColor.BackColor = System.Drawing.Color.Goldenrod;
			this.SelectQuoteColor.Location = new System.Drawing.Point(6, 222);
			this.SelectQuoteColor.Name = "SelectQuoteColor";
			this.SelectQuoteColor.Size = new System.Drawing.Size(26, 23);
			this.SelectQuoteColor.TabIndex = 16;
			this.SelectQuoteColor.UseVisualStyleBackColor = false;
			this.SelectQuoteColor.Click += new System.EventHandler(this.SelectQuoteColor_Click);
			// 
			// SelectForeColor
			// 
			this.SelectForeColor.BackColor = System.Drawing.Color.Black;
			this.SelectForeColor.Location = new System.Drawing.Point(6, 48);
			this.SelectForeColor.Name = "SelectForeColor";
			this.SelectForeColor.Size = new System.Drawing.Size(26, 23);
			this.SelectForeColor.TabIndex = 2;
			this.SelectForeColor.UseVisualStyleBackColor = false;
			this.SelectForeColor.Click += new System.EventHandler(this.SelectForeColor_Click);
			// 
			// ExtraCommentColor
			// 
			this.ExtraCommentColor.AutoSize = true;
			this.ExtraCommentColor.Location = new System.Drawing.Point(38, 198);
			this.ExtraCommentColor.Name = "ExtraCommentColor";
			this.ExtraCommentColor.Size = new System.Drawing.Size(212, 13);
			this.ExtraCommentColor.TabIndex = 15;
			this.ExtraCommentColor.Text = "Special Comments, Preprocessor Directives";
			// 
			// EditorForeColor
			// 
			this.EditorForeColor.AutoSize = true;
			this.EditorForeColor.Location = new System.Drawing.Point(38, 53);
			this.EditorForeColor.Name = "EditorForeColor";
			this.EditorForeColor.Size = new System.Drawing.Size(91, 13);
			this.EditorForeColor.TabIndex = 10;
			this.EditorForeColor.Text = "Normal Text Color";
			// 
			// SelectExtraCommentColor
			// 
			this.SelectExtraCommentColor.BackColor = System.Drawing.Color.SlateBlue;
			this.SelectExtraCommentColor.Location = new System.Drawing.Point(6, 193);
			this.SelectExtraCommentColor.Name = "SelectExtraCommentColor";
			this.SelectExtraCommentColor.Size = new System.Drawing.Size(26, 23);
			this.SelectExtraCommentColor.TabIndex = 7;
			this.SelectExtraCommentColor.UseVisualStyleBackColor = false;
			this.SelectExtraCommentColor.Click += new System.EventHandler(this.SelectExtraCommentColor_Click);
			// 
			// CommentColor
			// 
			this.CommentColor.AutoSize = true;
			this.CommentColor.Location = new System.Drawing.Point(38, 169);
			this.CommentColor.Name = "CommentColor";
			this.CommentColor.Size = new System.Drawing.Size(92, 13);
			this.CommentColor.TabIndex = 14;
			this.CommentColor.Text = "Normal Comments";
			// 
			// SelectKeywordColor
			// 
			this.SelectKeywordColor.BackColor = System.Drawing.Color.Blue;
			this.SelectKeywordColor.Location = new System.Drawing.Point(6, 77);
			this.SelectKeywordColor.Name = "SelectKeywordColor";
			this.SelectKeywordColor.Size = new System.Drawing.Size(26, 23);
			this.SelectKeywordColor.TabIndex = 3;
			this.SelectKeywordColor.UseVisualStyleBackColor = false;
			this.SelectKeywordColor.Click += new System.EventHandler(this.SelectKeywordColor_Click);
			// 
			// PredefColor
			// 
			this.PredefColor.AutoSize = true;
			this.PredefColor.Location = new System.Drawing.Point(38, 140);
			this.PredefColor.Name = "PredefColor";
			this.PredefColor.Size = new System.Drawing.Size(227, 13);
			this.PredefColor.TabIndex = 13;
			this.PredefColor.Text = "Pre-defined Variables, Special Values/Symbols";
			// 
			// SelectCommentColor
			// 
			this.SelectCommentColor.BackColor = System.Drawing.Color.Green;
			this.SelectCommentColor.Location = new System.Drawing.Point(6, 164);
			this.SelectCommentColor.Name = "SelectCommentColor";
			this.SelectCommentColor.Size = new System.Drawing.Size(26, 23);
			this.SelectCommentColor.TabIndex = 6;
			this.SelectCommentColor.UseVisualStyleBackColor = false;
			this.SelectCommentColor.Click += new System.EventHandler(this.SelectCommentColor_Click);
			// 
			// KeywordColor
			// 
			this.KeywordColor.AutoSize = true;
			this.KeywordColor.Location = new System.Drawing.Point(38, 82);
			this.KeywordColor.Name = "KeywordColor";
			this.KeywordColor.Size = new System.Drawing.Size(104, 13);
			this.KeywordColor.TabIndex = 11;
			this.KeywordColor.Text = "Language Keywords";
			// 
			// MacroColor
			// 
			this.MacroColor.AutoSize = true;
			this.MacroColor.Location = new System.Drawing.Point(38, 111);
			this.MacroColor.Name = "MacroColor";
			this.MacroColor.Size = new System.Drawing.Size(150, 13);
			this.MacroColor.TabIndex = 12;
			this.MacroColor.Text = "Pre-defined Macros/Functions";
			// 
			// SelectMacroColor
			// 
			this.SelectMacroColor.BackColor = System.Drawing.Color.Magenta;
			this.SelectMacroColor.Location = new System.Drawing.Point(6, 106);
			this.SelectMacroColor.Name = "SelectMacroColor";
			this.SelectMacroColor.Size = new System.Drawing.Size(26, 23);
			this.SelectMacroColor.TabIndex = 4;
			this.SelectMacroColor.UseVisualStyleBackColor = false;
			this.SelectMacroColor.Click += new System.EventHandler(this.SelectMacroColor_Click);
			// 
			// SelectPredefColor
			// 
			this.SelectPredefColor.BackColor = System.Drawing.Color.Purple;
			this.SelectPredefColor.Location = new System.Drawing.Point(6, 135);
			this.SelectPredefColor.Name = "SelectPredefColor";
			this.SelectPredefColor.Size = new System.Drawing.Size(26, 23);
			this.SelectPredefColor.TabIndex = 5;
			this.SelectPredefColor.UseVisualStyleBackColor = false;
			this.SelectPredefColor.Click += new System.EventHandler(this.SelectPredefColor_Click);
			// 
			// PreferenceChangeDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(632, 372);
			this.Controls.Add(this.PreferencesTabContainer);
			this.Name = "PreferenceChangeDialog";
			this.Text = "Preferences";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PreferenceChangeDialog_FormClosed);
			this.Load += new System.EventHandler(this.PreferenceChangeDialog_Load);
			this.Shown += new System.EventHandler(this.PreferenceChangeDialog_Shown);
			this.PreferencesTabContainer.ResumeLayout(false);
			this.EditorThemeOptions.ResumeLayout(false);
			this.TextFont.ResumeLayout(false);
			this.TextFont.PerformLayout();
			this.EditorExample.ResumeLayout(false);
			this.TextColors.ResumeLayout(false);
			this.TextColors.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TabControl PreferencesTabContainer;
		private System.Windows.Forms.TabPage EditorThemeOptions;
		private System.Windows.Forms.GroupBox TextColors;
		private System.Windows.Forms.Button SelectBackColor;
		private System.Windows.Forms.Label QuoteColor;
		private System.Windows.Forms.Label EditorBackColor;
		private System.Windows.Forms.Button SelectQuoteColor;
		private System.Windows.Forms.Button SelectForeColor;
		private System.Windows.Forms.Label ExtraCommentColor;
		private System.Windows.Forms.Label EditorForeColor;
		private System.Windows.Forms.Button SelectExtraCommentColor;
		private System.Windows.Forms.Label CommentColor;
		private System.Windows.Forms.Button SelectKeywordColor;
		private System.Windows.Forms.Label PredefColor;
		private System.Windows.Forms.Button SelectCommentColor;
		private System.Windows.Forms.Label KeywordColor;
		private System.Windows.Forms.Label MacroColor;
		private System.Windows.Forms.Button SelectMacroColor;
		private System.Windows.Forms.Button SelectPredefColor;
		private System.Windows.Forms.TabControl EditorExample;
		private CodeEditorTab ExampleEditor;
		private System.Windows.Forms.GroupBox TextFont;
		private System.Windows.Forms.Button FontSelect;
		private System.Windows.Forms.TextBox SelectedFontInfo;
	}
}
