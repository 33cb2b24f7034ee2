using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TfsSourceControl.Plugin.Tfs.Dialogs
{
    internal class PluginPropertiesDialog : Form
    {
        private IContainer components;
        private Button btnOK;
        private GroupBox groupBox1;
        private Label label1;
        private Label lblName;
        private Label label2;
        private Label lblVersion;

        public PluginPropertiesDialog()
        {
            this.InitializeComponent();
            // A fresh plugin instance is made only to read the name, which then serves as both the
            // title and the name label.
            this.Text = new SourceControlPlugin().PluginName;
            this.lblName.Text = this.Text;
            this.lblVersion.Text = typeof (SourceControlPlugin).Assembly.GetName().Version.ToString();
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
            this.lblName = new Label();
            this.label2 = new Label();
            this.lblVersion = new Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.Cancel;
            this.btnOK.Location = new Point(303, 102);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.lblName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.lblVersion);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(366, 84);
            this.groupBox1.Text = "Properties";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 32);
            this.label1.Name = "label1";
            this.label1.Text = "Name:";
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(80, 32);
            this.lblName.Name = "lblName";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 58);
            this.label2.Name = "label2";
            this.label2.Text = "Version:";
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new Point(80, 58);
            this.lblVersion.Name = "lblVersion";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(390, 137);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PluginPropertiesDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
