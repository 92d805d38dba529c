/*
 * Collects the settings for a new motion and returns them in public string fields after OK. The
 * caller may set BoolVars before the dialog loads. On load, the dialog fills its selectors from
 * the settings file, or leaves them empty if no file is given. Picking a template selects that
 * template's motion type. The Binary and Common checkboxes enable or disable their source lists.
 * Ok_Click turns each "<default>" source into a name built from the motion name and the motion
 * type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SD3UserProgramEditor
{
    public partial class NewMotionDialog : Form
    {
        /// <summary>
        /// Names appended after "&lt;default&gt;" in all four button and air-switch source lists.
        /// They are only read in the Load handler, so they must be assigned before the dialog is
        /// shown.
        /// </summary>
        public string[] BoolVars;
        private List<MotionTemplate> templates;
        private List<MotionType> motiontypes;

        /// <summary>
        /// These output fields stay empty unless OK is clicked.
        /// </summary>
        public string MotionName = string.Empty;
        public string Template = string.Empty;
        public string MotionType = string.Empty;
        public string Button1 = string.Empty;
        public string Button2 = string.Empty;
        public string CommonButton = string.Empty;
        public string AirPs = string.Empty;
        private string settingsfile = string.Empty;

        public NewMotionDialog(string settingsfile = "")
        {
            this.settingsfile = settingsfile;
            InitializeComponent();
        }

        private void NewMotionDialog_Load(object sender, EventArgs e)
        {
            // Load Setup Selectors
            templates = settingsfile == string.Empty ? new List<MotionTemplate>() : MotionTemplate.LoadMotionTemplates(settingsfile);
            // Clearing replaces the template names set in the designer with those read from the
            // settings file.
            MotionTemplateSelection.Items.Clear();

            foreach (MotionTemplate template in templates)
                MotionTemplateSelection.Items.Add(template.MotionName != string.Empty ? template.MotionName : "None");
            
            motiontypes = settingsfile == string.Empty ? new List<MotionType>() : SD3UserProgramEditor.MotionType.LoadMotionTypes(settingsfile);
            MotionTypeSelection.Items.Clear();

            foreach (MotionType type in motiontypes)
                MotionTypeSelection.Items.Add(type.MotionString);

            // "<default>" stays item 0 in each source list because the designer adds it first.
            // Index 0 below therefore always selects it.
            if (BoolVars != null)
            {
                Button1Source.Items.AddRange(BoolVars);
                Button2Source.Items.AddRange(BoolVars);
                CommonButtonSource.Items.AddRange(BoolVars);
                AirOkPsSource.Items.AddRange(BoolVars);
            }

            // Setting this index raises SelectedIndexChanged, which looks up the template's motion
            // type.
            if (MotionTemplateSelection.Items.Count > 0)
                MotionTemplateSelection.SelectedIndex = 0;
            if (MotionTypeSelection.Items.Count > 0)
                MotionTypeSelection.SelectedIndex = 0;

            Button1Source.SelectedIndex = 0;
            Button2Source.SelectedIndex = 0;
            CommonButtonSource.SelectedIndex = 0;
            AirOkPsSource.SelectedIndex = 0;
        }

        private void MotionTemplateSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (MotionTemplate template in templates)
            {
                if (MotionTemplateSelection.Text == template.MotionName)
                {
                    MotionTypeSelection.SelectedItem = template.MotionType;
                    break;
                }
            }
        }

        private void Binary_CheckedChanged(object sender, EventArgs e)
        {
            if (Binary.Checked)
            {
                Button2Source.Enabled = false;
                Button2Source.SelectedItem = "<default>";
            }
            else
                Button2Source.Enabled = true;
        }

        private void Common_CheckedChanged(object sender, EventArgs e)
        {
            if (Common.Checked)
                CommonButtonSource.Enabled = true;
            else
            {
                CommonButtonSource.Enabled = false;
                CommonButtonSource.SelectedItem = "<default>";
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;

            MotionName = MotionNameBox.Text;
            Template = MotionTemplateSelection.Text;
            MotionType = MotionTypeSelection.Text;
            // The motion type is split on '/'. For example, with type "Open/Close" and name
            // "Clamp1", the default Button1 is "Clamp1ClosePB" and the default Button2 is
            // "Clamp1OpenPB".
            string[] ps = MotionType.Split('/');

            // When Binary is checked, the default Button1 is the name plus "PB" with no suffix,
            // and Button2 is "0" whatever its list shows.
            Button1 = Button1Source.Text == "<default>" ? (Binary.Checked ? MotionNameBox.Text : MotionNameBox.Text + ps[1]) + "PB" : Button1Source.Text;
            Button2 = Binary.Checked ? "0" : (Button2Source.Text == "<default>" ? MotionNameBox.Text + ps[0] + "PB" : Button2Source.Text);
            // An unchecked Common or Air PS box yields an empty string rather than a default name.
            CommonButton = Common.Checked ? (CommonButtonSource.Text == "<default>" ? "CommonPB" : CommonButtonSource.Text) : string.Empty;
            AirPs = AirOkPs.Checked ? (AirOkPsSource.Text == "<default>" ? "AirOkPs" : AirOkPsSource.Text) : string.Empty;

            Close();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // Leaves every output field empty.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void AirOkPs_CheckedChanged(object sender, EventArgs e)
        {
            AirOkPsSource.Enabled = AirOkPs.Checked;
        }
    }
}
