/*
 * Edits an editor theme (eight syntax colors and the code font) with a live preview, and persists
 * it to a preferences file. Each color button's BackColor is where the chosen color is kept; after
 * any pick, ResetTheme copies all eight swatches and the selected font into the preview editor's
 * theme and redraws it. Preferences is created or loaded during Load, unless the caller assigned
 * it first, and is saved to the constructor's filename when the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace UiElements
{
	public partial class PreferenceChangeDialog : Form
	{
		/// <summary>
		/// Fallback font, used only when Load finds no theme to read a font from.
		/// </summary>
		private Font SelectedFont = new Font("Lucida Console", 10.0f, FontStyle.Bold, GraphicsUnit.Point);
		/// <summary>
		/// Returns the picked color on OK; on cancel it returns the caller's value, so the swatch
		/// keeps its color.
		/// </summary>
		private static Color GetColor(Color original)
		{
			ColorDialog colors = new ColorDialog();
			if (colors.ShowDialog() == DialogResult.OK)
			{
				return colors.Color;
			}
			else return original;
		}

		public EditorPreferences Preferences;
		/// <summary>
		/// The filename is kept for both loading and saving; the default empty name leads the Shown
		/// handler to call NewPreferenceFile before loading.
		/// </summary>
		public PreferenceChangeDialog(string filename = "")
		{
			InitializeComponent();
			prefsfilename = filename;
		}

		private void PreferenceChangeDialog_Load(object sender, EventArgs e)
		{
			// The cast does not copy the object, so swatch edits written through ResetTheme change
			// the theme held by Preferences, and that theme is what gets saved on close. Load
			// fires before Shown, so the Shown handler's loading is run here first, and the
			// loaded or caller-assigned Preferences fills the swatches.
			PreferenceChangeDialog_Shown(sender, e);
			ExampleEditor.Theme = Preferences?.Theme as TextColorizer.EditorTheme;
			if (ExampleEditor.Theme != null)
			{
				SelectBackColor.BackColor = ExampleEditor.Theme.EditorBackColor;
				SelectForeColor.BackColor = ExampleEditor.Theme.EditorForeColor;
				SelectKeywordColor.BackColor = ExampleEditor.Theme.KeywordColor;
				SelectMacroColor.BackColor = ExampleEditor.Theme.MacroColor;
				SelectPredefColor.BackColor = ExampleEditor.Theme.PreDefColor;
				SelectCommentColor.BackColor = ExampleEditor.Theme.CommentColor;
				SelectExtraCommentColor.BackColor = ExampleEditor.Theme.ExtraCommentColor;
				SelectQuoteColor.BackColor = ExampleEditor.Theme.LiteralColor;
				// Adopting the theme's font here keeps the ResetTheme call below from overwriting
				// it with the fallback font.
				SelectedFont = ExampleEditor.Theme.CodeFont;
				SelectedFontInfo.Text = ExampleEditor.Theme.CodeFont.Name + ", " + ExampleEditor.Theme.CodeFont.Size.ToString();
			}
			ResetTheme();
		}

		/// <summary>
		/// Every color handler follows this pattern: update one swatch, then push all swatches into
		/// the preview theme.
		/// </summary>
		private void SelectBackColor_Click(object sender, EventArgs e)
		{
			SelectBackColor.BackColor = GetColor(SelectBackColor.BackColor);
			ResetTheme();
		}

		private void SelectForeColor_Click(object sender, EventArgs e)
		{
			SelectForeColor.BackColor = GetColor(SelectForeColor.BackColor);
			ResetTheme();
		}

		private void SelectKeywordColor_Click(object sender, EventArgs e)
		{
			SelectKeywordColor.BackColor = GetColor(SelectKeywordColor.BackColor);
			ResetTheme();
		}

		private void SelectMacroColor_Click(object sender, EventArgs e)
		{
			SelectMacroColor.BackColor = GetColor(SelectMacroColor.BackColor);
			ResetTheme();
		}

		private void SelectPredefColor_Click(object sender, EventArgs e)
		{
			SelectPredefColor.BackColor = GetColor(SelectPredefColor.BackColor);
			ResetTheme();
		}

		private void SelectCommentColor_Click(object sender, EventArgs e)
		{
			SelectCommentColor.BackColor = GetColor(SelectCommentColor.BackColor);
			ResetTheme();
		}

		private void SelectExtraCommentColor_Click(object sender, EventArgs e)
		{
			SelectExtraCommentColor.BackColor = GetColor(SelectExtraCommentColor.BackColor);
			ResetTheme();
		}

		private void SelectQuoteColor_Click(object sender, EventArgs e)
		{
			SelectQuoteColor.BackColor = GetColor(SelectQuoteColor.BackColor);
			ResetTheme();
		}

		/// <summary>
		/// Rewrites every theme field, not just the one that changed, so the theme always mirrors
		/// the full set of swatches. The label shows name and point size, e.g. "Lucida Console, 10"
		/// for the 10.0f default.
		/// </summary>
		private void ResetTheme()
		{
			ExampleEditor.Theme.EditorBackColor = SelectBackColor.BackColor;
			ExampleEditor.Theme.EditorForeColor = SelectForeColor.BackColor;
			ExampleEditor.Theme.KeywordColor = SelectKeywordColor.BackColor;
			ExampleEditor.Theme.MacroColor = SelectMacroColor.BackColor;
			ExampleEditor.Theme.PreDefColor = SelectPredefColor.BackColor;
			ExampleEditor.Theme.CommentColor = SelectCommentColor.BackColor;
			ExampleEditor.Theme.ExtraCommentColor = SelectExtraCommentColor.BackColor;
			ExampleEditor.Theme.LiteralColor = SelectQuoteColor.BackColor;
			ExampleEditor.Theme.CodeFont = SelectedFont;
			SelectedFontInfo.Text = SelectedFont.Name + ", " + SelectedFont.Size.ToString();
			ExampleEditor.RefreshTheme();
		}

		private void FontSelect_Click(object sender, EventArgs e)
		{
			// The dialog opens on the current font; on cancel nothing changes and the preview is
			// not redrawn.
			var fd = new FontDialog();
			fd.Font = SelectedFont;
			if (fd.ShowDialog() == DialogResult.OK)
			{
				SelectedFont = fd.Font;
				ResetTheme();
			}
		}
		private string prefsfilename;

		private void PreferenceChangeDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Writes to the same path the preferences were loaded from.
			Preferences.SavePreferenceFile(prefsfilename);
		}

		/// <summary>
		/// Also called from Load; by the time Shown fires Preferences is already set, so this
		/// second run does nothing.
		/// </summary>
		private void PreferenceChangeDialog_Shown(object sender, EventArgs e)
		{
			if(Preferences == null)
			{
				Preferences = new EditorPreferences();
				if(prefsfilename == string.Empty || !System.IO.File.Exists(prefsfilename))
				{
					EditorPreferences.NewPreferenceFile(prefsfilename);
				}
				this.Preferences.LoadPreferenceFile(prefsfilename);
			}
		}
	}
}
