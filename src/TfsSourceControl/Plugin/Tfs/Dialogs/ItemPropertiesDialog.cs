/*
 * Shows one VersionControlItem's path, size, check-in date, changeset number and artifact URI as
 * plain text in a fixed dialog titled with the item's name. The constructor builds the layout
 * first and then fills the value labels. The only button returns Cancel and is both accept and
 * cancel button, so Enter, Esc and a click all close the dialog.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TfsSourceControl.Plugin.Tfs.Dialogs
{
    internal class ItemPropertiesDialog : Form
    {
        private IContainer components;
        private Button btnOK;
        private GroupBox groupBox1;
        private Label label1;
        private Label lblPath;
        private Label label2;
        private Label lblSize;
        private Label label3;
        private Label lblCheckinDate;
        private Label label4;
        private Label lblChangeset;
        private Label label5;
        private Label lblArtifactUri;

        public ItemPropertiesDialog(VersionControlItem item)
        {
            // Must run first, because the value labels filled below are created here.
            this.InitializeComponent();
            this.Text = item.Name;
            this.lblPath.Text = item.Path;
            this.lblSize.Text = item.Size.ToString();
            this.lblCheckinDate.Text = item.CheckinDate.ToString();
            this.lblChangeset.Text = item.ChangesetId.ToString();
            this.lblArtifactUri.Text = item.ArtifactUri.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.groupBox1 = new GroupBox();
            this.label1 = new Label();
            this.lblPath = new Label();
            this.label2 = new Label();
            this.lblSize = new Label();
            this.label3 = new Label();
            this.lblCheckinDate = new Label();
            this.label4 = new Label();
            this.lblChangeset = new Label();
            this.label5 = new Label();
            this.lblArtifactUri = new Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.Cancel;
            this.btnOK.Location = new Point(503, 206);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.lblPath);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.lblSize);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.lblCheckinDate);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.lblChangeset);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.lblArtifactUri);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(566, 188);
            this.groupBox1.Text = "Properties";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 32);
            this.label1.Name = "label1";
            this.label1.Text = "Path:";
            this.lblPath.AutoSize = true;
            this.lblPath.Location = new Point(110, 32);
            this.lblPath.Name = "lblPath";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 58);
            this.label2.Name = "label2";
            this.label2.Text = "Size:";
            this.lblSize.AutoSize = true;
            this.lblSize.Location = new Point(110, 58);
            this.lblSize.Name = "lblSize";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 84);
            this.label3.Name = "label3";
            this.label3.Text = "Check-in date:";
            this.lblCheckinDate.AutoSize = true;
            this.lblCheckinDate.Location = new Point(110, 84);
            this.lblCheckinDate.Name = "lblCheckinDate";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(6, 110);
            this.label4.Name = "label4";
            this.label4.Text = "Changeset:";
            this.lblChangeset.AutoSize = true;
            this.lblChangeset.Location = new Point(110, 110);
            this.lblChangeset.Name = "lblChangeset";
            this.label5.AutoSize = true;
            this.label5.Location = new Point(6, 136);
            this.label5.Name = "label5";
            this.label5.Text = "Artifact URI:";
            this.lblArtifactUri.AutoSize = true;
            this.lblArtifactUri.Location = new Point(110, 136);
            this.lblArtifactUri.Name = "lblArtifactUri";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(590, 241);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ItemPropertiesDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
