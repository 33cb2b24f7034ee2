/*
 * Shows a read-only summary of a team server connection. The constructor first calls
 * InitializeComponent, which builds caption labels paired with value labels, read-only text boxes
 * and two link labels. It then copies the connection's own properties, plus the static client
 * directories and application name, into those controls. The proxy row is hidden when no proxy is
 * available, and clicking either link passes its text to the shell.
 */
using Microsoft.TeamFoundation.Client;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TfsSourceControl.Plugin.Tfs.Dialogs
{
    internal class ConnectionPropertiesDialog2012 : Form
    {
        private IContainer components;
        private Button btnOK;
        private GroupBox groupBox1;
        private Label label1;
        private Label label2;
        private TextBox txtPath;
        private Label lblInstanceId;
        private Label lblSessionId;
        private Label label3;
        private LinkLabel lnkUri;
        private Label label4;
        private Label lblHosted;
        private Label label5;
        private TextBox txtInstanceCache;
        private Label label6;
        private TextBox txtConfiguration;
        private Label label8;
        private Label lblIdentity;
        private Label label10;
        private Label lblTimezone;
        private Label label11;
        private Label lblUICulture;
        private Label label14;
        private Label lblCulture;
        private Label label12;
        private LinkLabel lnkProxy;
        private Label lblProxyUrl;
        private TextBox txtClientSettings;
        private Label label13;
        private Label lblApplicationName;
        private Label label18;

        public ConnectionPropertiesDialog2012(TfsConnection connection, Icon icon)
        {
            this.InitializeComponent();
            this.Icon = icon;
            this.Text = connection.Name;
            this.txtPath.Text = TfsConnection.ClientCacheDirectory;
            this.txtInstanceCache.Text = connection.ClientCacheDirectoryForInstance;
            this.txtConfiguration.Text = TfsConnection.ClientConfigurationDirectory;
            this.lblHosted.Text = connection.IsHostedServer.ToString();
            this.lblUICulture.Text = connection.UICulture.DisplayName;
            // The proxy caption and its link are shown or hidden together, so no proxy row appears
            // when the connection has no proxy.
            if (connection.ProxyServer.IsAvailable)
            {
                this.lnkProxy.Text = connection.ProxyServer.Url;
            }
            else
            {
                this.lblProxyUrl.Visible = false;
                this.lnkProxy.Visible = false;
            }
            this.txtClientSettings.Text = TfsConnection.ClientSettingsDirectory;
            this.lblApplicationName.Text = TfsConnection.ApplicationName;
            this.lblInstanceId.Text = connection.InstanceId.ToString();
            this.lblSessionId.Text = connection.SessionId.ToString();
            // The identity is read only after the connection has authenticated; otherwise the
            // label keeps the text set in InitializeComponent.
            if (connection.HasAuthenticated)
            {
                this.lblIdentity.Text = connection.AuthorizedIdentity.DisplayName;
            }
            this.lnkUri.Text = connection.Uri.ToString();
            this.lblTimezone.Text = connection.TimeZone.StandardName;
            this.lblCulture.Text = connection.Culture.DisplayName;
        }

        /// <summary>
        /// Both lnkUri and lnkProxy use this handler: it marks the clicked link visited and passes
        /// the link's displayed text to Process.Start. Any exception is caught and dropped.
        /// </summary>
        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                LinkLabel linkLabel = sender as LinkLabel;
                linkLabel.LinkVisited = true;
                System.Diagnostics.Process.Start(linkLabel.Text);
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Values sit at x 172 beside captions at x 6, in rows 26 pixels apart. The one button is
        /// both AcceptButton and CancelButton and returns DialogResult.Cancel, so Enter, Escape and
        /// a click all close the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.groupBox1 = new GroupBox();
            this.lblApplicationName = new Label();
            this.label18 = new Label();
            this.txtClientSettings = new TextBox();
            this.label13 = new Label();
            this.lnkProxy = new LinkLabel();
            this.lblProxyUrl = new Label();
            this.lblUICulture = new Label();
            this.label14 = new Label();
            this.lblCulture = new Label();
            this.label12 = new Label();
            this.lblTimezone = new Label();
            this.label11 = new Label();
            this.lblIdentity = new Label();
            this.label10 = new Label();
            this.txtConfiguration = new TextBox();
            this.label8 = new Label();
            this.txtInstanceCache = new TextBox();
            this.label6 = new Label();
            this.lblHosted = new Label();
            this.label5 = new Label();
            this.lnkUri = new LinkLabel();
            this.label4 = new Label();
            this.lblSessionId = new Label();
            this.label3 = new Label();
            this.lblInstanceId = new Label();
            this.label2 = new Label();
            this.txtPath = new TextBox();
            this.label1 = new Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.Cancel;
            this.btnOK.Location = new Point(503, 416);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.lblApplicationName);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Controls.Add(this.txtClientSettings);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.lnkProxy);
            this.groupBox1.Controls.Add(this.lblProxyUrl);
            this.groupBox1.Controls.Add(this.lblUICulture);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.lblCulture);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.lblTimezone);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.lblIdentity);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.txtConfiguration);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.txtInstanceCache);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.lblHosted);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.lnkUri);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.lblSessionId);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.lblInstanceId);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtPath);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(566, 398);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Properties";
            this.lblApplicationName.AutoSize = true;
            this.lblApplicationName.Location = new Point(172, 136);
            this.lblApplicationName.Name = "lblApplicationName";
            this.lblApplicationName.Size = new Size(97, 13);
            this.lblApplicationName.TabIndex = 33;
            this.lblApplicationName.Text = "lblApplicationName";
            this.label18.AutoSize = true;
            this.label18.Location = new Point(6, 136);
            this.label18.Name = "label18";
            this.label18.Size = new Size(91, 13);
            this.label18.TabIndex = 32;
            this.label18.Text = "Application name:";
            this.txtClientSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtClientSettings.Location = new Point(172, 107);
            this.txtClientSettings.Name = "txtClientSettings";
            this.txtClientSettings.ReadOnly = true;
            this.txtClientSettings.Size = new Size(381, 20);
            this.txtClientSettings.TabIndex = 27;
            this.label13.AutoSize = true;
            this.label13.Location = new Point(6, 110);
            this.label13.Name = "label13";
            this.label13.Size = new Size(75, 13);
            this.label13.TabIndex = 26;
            this.label13.Text = "Client settings:";
            this.lnkProxy.AutoSize = true;
            this.lnkProxy.Location = new Point(172, 370);
            this.lnkProxy.Name = "lnkProxy";
            this.lnkProxy.Size = new Size(47, 13);
            this.lnkProxy.TabIndex = 25;
            this.lnkProxy.TabStop = true;
            this.lnkProxy.Text = "lnkProxy";
            this.lnkProxy.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
            this.lblProxyUrl.AutoSize = true;
            this.lblProxyUrl.Location = new Point(6, 370);
            this.lblProxyUrl.Name = "lblProxyUrl";
            this.lblProxyUrl.Size = new Size(61, 13);
            this.lblProxyUrl.TabIndex = 24;
            this.lblProxyUrl.Text = "Proxy URL:";
            this.lblUICulture.AutoSize = true;
            this.lblUICulture.Location = new Point(172, 344);
            this.lblUICulture.Name = "lblUICulture";
            this.lblUICulture.Size = new Size(61, 13);
            this.lblUICulture.TabIndex = 23;
            this.lblUICulture.Text = "lblUICulture";
            this.label14.AutoSize = true;
            this.label14.Location = new Point(6, 344);
            this.label14.Name = "label14";
            this.label14.Size = new Size(56, 13);
            this.label14.TabIndex = 22;
            this.label14.Text = "UI culture:";
            this.lblCulture.AutoSize = true;
            this.lblCulture.Location = new Point(172, 318);
            this.lblCulture.Name = "lblCulture";
            this.lblCulture.Size = new Size(50, 13);
            this.lblCulture.TabIndex = 21;
            this.lblCulture.Text = "lblCulture";
            this.label12.AutoSize = true;
            this.label12.Location = new Point(6, 318);
            this.label12.Name = "label12";
            this.label12.Size = new Size(43, 13);
            this.label12.TabIndex = 20;
            this.label12.Text = "Culture:";
            this.lblTimezone.AutoSize = true;
            this.lblTimezone.Location = new Point(172, 292);
            this.lblTimezone.Name = "lblTimezone";
            this.lblTimezone.Size = new Size(63, 13);
            this.lblTimezone.TabIndex = 19;
            this.lblTimezone.Text = "lblTimezone";
            this.label11.AutoSize = true;
            this.label11.Location = new Point(6, 292);
            this.label11.Name = "label11";
            this.label11.Size = new Size(56, 13);
            this.label11.TabIndex = 18;
            this.label11.Text = "Timezone:";
            this.lblIdentity.AutoSize = true;
            this.lblIdentity.Location = new Point(172, 266);
            this.lblIdentity.Name = "lblIdentity";
            this.lblIdentity.Size = new Size(51, 13);
            this.lblIdentity.TabIndex = 17;
            this.lblIdentity.Text = "lblIdentity";
            this.label10.AutoSize = true;
            this.label10.Location = new Point(6, 266);
            this.label10.Name = "label10";
            this.label10.Size = new Size(68, 13);
            this.label10.TabIndex = 16;
            this.label10.Text = "User identity:";
            this.txtConfiguration.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtConfiguration.Location = new Point(172, 81);
            this.txtConfiguration.Name = "txtConfiguration";
            this.txtConfiguration.ReadOnly = true;
            this.txtConfiguration.Size = new Size(381, 20);
            this.txtConfiguration.TabIndex = 15;
            this.label8.AutoSize = true;
            this.label8.Location = new Point(6, 84);
            this.label8.Name = "label8";
            this.label8.Size = new Size(100, 13);
            this.label8.TabIndex = 14;
            this.label8.Text = "Client configuration:";
            this.txtInstanceCache.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtInstanceCache.Location = new Point(172, 55);
            this.txtInstanceCache.Name = "txtInstanceCache";
            this.txtInstanceCache.ReadOnly = true;
            this.txtInstanceCache.Size = new Size(381, 20);
            this.txtInstanceCache.TabIndex = 11;
            this.label6.AutoSize = true;
            this.label6.Location = new Point(6, 58);
            this.label6.Name = "label6";
            this.label6.Size = new Size(127, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Client cache for instance:";
            this.lblHosted.AutoSize = true;
            this.lblHosted.Location = new Point(172, 214);
            this.lblHosted.Name = "lblHosted";
            this.lblHosted.Size = new Size(51, 13);
            this.lblHosted.TabIndex = 9;
            this.lblHosted.Text = "lblHosted";
            this.label5.AutoSize = true;
            this.label5.Location = new Point(6, 214);
            this.label5.Name = "label5";
            this.label5.Size = new Size(53, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Is hosted:";
            this.lnkUri.AutoSize = true;
            this.lnkUri.Location = new Point(172, 240);
            this.lnkUri.Name = "lnkUri";
            this.lnkUri.Size = new Size(34, 13);
            this.lnkUri.TabIndex = 7;
            this.lnkUri.TabStop = true;
            this.lnkUri.Text = "lnkUri";
            this.lnkUri.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
            this.label4.AutoSize = true;
            this.label4.Location = new Point(6, 240);
            this.label4.Name = "label4";
            this.label4.Size = new Size(29, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "URI:";
            this.lblSessionId.AutoSize = true;
            this.lblSessionId.Location = new Point(172, 188);
            this.lblSessionId.Name = "lblSessionId";
            this.lblSessionId.Size = new Size(63, 13);
            this.lblSessionId.TabIndex = 5;
            this.lblSessionId.Text = "lblSessionId";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 188);
            this.label3.Name = "label3";
            this.label3.Size = new Size(61, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Session ID:";
            this.lblInstanceId.AutoSize = true;
            this.lblInstanceId.Location = new Point(172, 162);
            this.lblInstanceId.Name = "lblInstanceId";
            this.lblInstanceId.Size = new Size(67, 13);
            this.lblInstanceId.TabIndex = 3;
            this.lblInstanceId.Text = "lblInstanceId";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 162);
            this.label2.Name = "label2";
            this.label2.Size = new Size(65, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Instance ID:";
            this.txtPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtPath.Location = new Point(172, 29);
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            this.txtPath.Size = new Size(381, 20);
            this.txtPath.TabIndex = 1;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 32);
            this.label1.Name = "label1";
            this.label1.Size = new Size(69, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Client cache:";
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnOK;
            this.ClientSize = new Size(590, 451);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionPropertiesDialog2012";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ConnectionProperties";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
