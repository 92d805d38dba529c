using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelteRel
{
    /// <summary>
    /// Picks one of the project's images (or none), with a preview; images can be added from
    /// files and removed. SelectedImage holds the choice after OK; "(none)" gives the empty
    /// placeholder image that pages and attribute sets hold when they have no image.
    /// </summary>
    public class frmImageSelector : Form
    {
        private const string NoImage = "(none)";

        private ImageManager ImageManager;
        private ListBox lbImages;
        private PictureBox picPreview;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnOK;
        private Button btnCancel;

        public NamedImage SelectedImage = null;

        public frmImageSelector(ImageManager ImageManager, NamedImage CurrentImage)
        {
            this.ImageManager = ImageManager;
            SelectedImage = CurrentImage;

            InitializeComponent();

            PopulateList(CurrentImage?.Name);
        }

        private void PopulateList(string NameToSelect)
        {
            lbImages.Items.Clear();
            lbImages.Items.Add(NoImage);
            foreach (string Name in ImageManager.GetImageNames()) lbImages.Items.Add(Name);
            int Index = NameToSelect == null ? 0 : lbImages.Items.IndexOf(NameToSelect);
            lbImages.SelectedIndex = Index < 0 ? 0 : Index;
        }

        private NamedImage ListedImage
        {
            get
            {
                string Name = lbImages.SelectedItem as string;
                return (Name == null || Name == NoImage) ? null : ImageManager.GetImage(Name);
            }
        }

        private void lbImages_SelectedIndexChanged(object sender, EventArgs e)
        {
            picPreview.Image = ListedImage?.Image;
            btnRemove.Enabled = ListedImage != null;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog Dialog = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff|All files|*.*" })
            {
                if (Dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        ImageManager.AddImage(Dialog.FileName);
                        PopulateList(System.IO.Path.GetFileName(Dialog.FileName));
                    }
                    catch (Exception Ex)
                    {
                        FlexibleMessageBox.Show(this, Ex.Message, "Add Image Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            NamedImage ImageToRemove = ListedImage;
            if (ImageToRemove != null)
            {
                ImageManager.RemoveImage(ImageToRemove);
                PopulateList(null);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            SelectedImage = ListedImage ?? new NamedImage("", "", null);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.lbImages = new ListBox { Location = new Point(12, 12), Size = new Size(180, 264), TabIndex = 0, Name = "lbImages" };
            this.picPreview = new PictureBox { Location = new Point(204, 12), Size = new Size(264, 264), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            this.btnAdd = new Button { Location = new Point(12, 286), Size = new Size(75, 23), TabIndex = 1, Text = "Add...", UseVisualStyleBackColor = true };
            this.btnRemove = new Button { Location = new Point(93, 286), Size = new Size(75, 23), TabIndex = 2, Text = "Remove", UseVisualStyleBackColor = true };
            this.btnOK = new Button { Location = new Point(312, 286), Size = new Size(75, 23), TabIndex = 3, Text = "OK", UseVisualStyleBackColor = true };
            this.btnCancel = new Button { Location = new Point(393, 286), Size = new Size(75, 23), TabIndex = 4, Text = "Cancel", DialogResult = DialogResult.Cancel, UseVisualStyleBackColor = true };
            this.lbImages.SelectedIndexChanged += new EventHandler(this.lbImages_SelectedIndexChanged);
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.SuspendLayout();
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(480, 321);
            this.Controls.AddRange(new Control[] { this.lbImages, this.picPreview, this.btnAdd, this.btnRemove, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmImageSelector";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select Image";
            this.ResumeLayout(false);
        }
    }
}
