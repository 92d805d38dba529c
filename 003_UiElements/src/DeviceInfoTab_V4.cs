/*
 * A fixed-layout "Drive Info" tab with text boxes for an IP address, a name and a four-part
 * version whose boxes are separated by dot labels. InitializeComponent only places and labels the
 * controls; the first and last version parts are read-only, and every part starts at "0".
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UiElements
{
    public class DeviceInfoTab_V4 : TabPage
    {

        protected Label DriveNameLabel = new Label();
        protected TextBox DriveNameBox = new TextBox();
        protected Label IpAddressLabel = new Label();
        protected TextBox IpAddressBox = new TextBox();
        protected Label VersionLabel = new Label();
        protected TextBox ProjectMajorVersion = new TextBox();
        protected Label DotLabel1 = new Label();
        protected TextBox UserRevMajorBox = new TextBox();
        protected Label DotLabel2 = new Label();
        protected TextBox UserRevMinorBox = new TextBox();
        protected Label DotLabel3 = new Label();
        protected TextBox FileUpdateCounterBox = new TextBox();

        public DeviceInfoTab_V4()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            Location = new Point(4, 25);
            this.Name = "DriveInfoTab";
            Padding = new Padding(3);
            Size = new Size(762, 449);
            TabIndex = 0;
            this.Text = "Drive Info";
            UseVisualStyleBackColor = true;

            DriveNameLabel.AutoSize = true;
            DriveNameLabel.Location = new Point(21, 79);
            DriveNameLabel.Name = "DriveNameLabel";
            DriveNameLabel.Size = new Size(38, 13);
            DriveNameLabel.TabIndex = 4;
            DriveNameLabel.Text = "Name:";
            Controls.Add(DriveNameLabel);

            DriveNameBox.Location = new Point(88, 76);
            DriveNameBox.Name = "DriveNameBox";
            DriveNameBox.Size = new Size(278, 20);
            DriveNameBox.TabIndex = 5;
            Controls.Add(DriveNameBox);

            IpAddressLabel.AutoSize = true;
            IpAddressLabel.Location = new Point(21, 27);
            IpAddressLabel.Name = "IpAddressLabel";
            IpAddressLabel.Size = new Size(61, 13);
            IpAddressLabel.TabIndex = 0;
            IpAddressLabel.Text = "IP Address:";
            Controls.Add(IpAddressLabel);

            IpAddressBox.Location = new Point(88, 24);
            IpAddressBox.Name = "IpAddressBox";
            IpAddressBox.Size = new Size(278, 20);
            IpAddressBox.TabIndex = 1;
            Controls.Add(IpAddressBox);

            VersionLabel.AutoSize = true;
            VersionLabel.Location = new Point(21, 105);
            VersionLabel.Name = "VersionLabel";
            VersionLabel.Size = new Size(45, 13);
            VersionLabel.TabIndex = 6;
            VersionLabel.Text = "Version:";
            Controls.Add(VersionLabel);

            ProjectMajorVersion.Location = new Point(88, 102);
            ProjectMajorVersion.Name = "ProjectMajorVersion";
            ProjectMajorVersion.ReadOnly = true;
            ProjectMajorVersion.Size = new Size(34, 20);
            ProjectMajorVersion.TabIndex = 7;
            ProjectMajorVersion.Text = "0";
            Controls.Add(ProjectMajorVersion);

            DotLabel1.AutoSize = true;
            DotLabel1.Location = new Point(128, 105);
            DotLabel1.Name = "DotLabel1";
            DotLabel1.Size = new Size(10, 13);
            DotLabel1.TabIndex = 9;
            DotLabel1.Text = ".";
            Controls.Add(DotLabel1);

            UserRevMajorBox.Location = new Point(144, 102);
            UserRevMajorBox.Name = "UserRevMajorBox";
            UserRevMajorBox.Size = new Size(34, 20);
            UserRevMajorBox.TabIndex = 8;
            UserRevMajorBox.Text = "0";
            Controls.Add(UserRevMajorBox);

            DotLabel2.AutoSize = true;
            DotLabel2.Location = new Point(184, 105);
            DotLabel2.Name = "DotLabel2";
            DotLabel2.Size = new Size(10, 13);
            DotLabel2.TabIndex = 11;
            DotLabel2.Text = ".";
            Controls.Add(DotLabel2);

            UserRevMinorBox.Location = new Point(200, 102);
            UserRevMinorBox.Name = "UserRevMinorBox";
            UserRevMinorBox.Size = new Size(34, 20);
            UserRevMinorBox.TabIndex = 10;
            UserRevMinorBox.Text = "0";
            Controls.Add(UserRevMinorBox);

            DotLabel3.AutoSize = true;
            DotLabel3.Location = new Point(240, 105);
            DotLabel3.Name = "DotLabel3";
            DotLabel3.Size = new Size(10, 13);
            DotLabel3.TabIndex = 13;
            DotLabel3.Text = ".";
            Controls.Add(DotLabel3);

            FileUpdateCounterBox.Location = new Point(256, 102);
            FileUpdateCounterBox.Name = "FileUpdateCounterBox";
            FileUpdateCounterBox.ReadOnly = true;
            FileUpdateCounterBox.Size = new Size(34, 20);
            FileUpdateCounterBox.TabIndex = 12;
            FileUpdateCounterBox.Text = "0";
            Controls.Add(FileUpdateCounterBox);
        }
    }
}
