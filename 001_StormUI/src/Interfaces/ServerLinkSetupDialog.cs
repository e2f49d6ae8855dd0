/*
 * Adds a server link from a pasted, encrypted configuration string. Each edit of the config box
 * decrypts the text with Crypto.Pwd and parses the JSON into a LinkAppSetting. The link's name
 * goes into the name box, and its URL is re-encrypted into Model.ConnectionEncrypt. If the text
 * cannot be decrypted or parsed, ConnectionEncrypt is set back to null. Pressing OK runs Save:
 * InValid checks the fields, Write copies the name into Model, and the link is stored in user
 * settings unless the name already exists. Save then closes the dialog with OK so the caller can
 * read Model.
 */
using Storm.Base.Helpers;
using Storm.Component;
using Storm.Component.Helpers;
using Storm.UI.Properties;
using Storm.Domain.Helpers;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Storm.Base.BaseModules;

namespace Storm.UI.Interfaces
{
    public class ServerLinkSetupDialog : ExDialog, IDialog
    {
        private IContainer components = null;
        private ExButtonLoading btnOK;
        private GroupBox groupBox1;
        private ExLabel lblServerLinkName;
        private TextBox txtServerLinkName;
        private TextBox txtServerLinkConfig;
        private ExLabel lblServerLinkConfig;
        private ExButtonLoading btnClose;

        /// <summary>
        /// The caller passes a fresh ServerLinkSetting, which this dialog fills through the
        /// text-change handler and Write.
        /// </summary>
        public ServerLinkSetupDialog(GeneralProcess flag, ServerLinkSetting model)
        {
            InitializeComponent();
            Flag = flag;
            Model = model;
            Text = Storm.Domain.Resources.ServerConfiguration;
            InitEvent();
            Read();
        }

        public GeneralProcess Flag { get; set; }

        public ServerLinkSetting Model { get; set; }

        public void Bind()
        {
        }

        public void InitEvent()
        {
            txtServerLinkName.RegisterEnglishInputWith(new Control[] {
                txtServerLinkConfig,
            });
        }

        /// <summary>
        /// Returns true when the input is not acceptable. The non-short-circuit | runs both
        /// required checks, so both empty fields are flagged at once rather than only the first.
        /// </summary>
        public bool InValid()
        {
            if (
                  !txtServerLinkName.IsValidRequired(lblServerLinkName.Text, TabAlignment.Right)
                | !txtServerLinkConfig.IsValidRequired(lblServerLinkConfig.Text, TabAlignment.Right)
                ) {
                return true;
            }
            // ConnectionEncrypt is null until the config text has parsed successfully, so a name
            // typed by hand alone is rejected.
            if (Model.ConnectionEncrypt == null) {
                MsgBox.ShowError(new Exception(Storm.Domain.Resources.MsgUrlNotValide));
                return true;
            }
            return false;
        }

        public void Read()
        {
            // Focus starts on the config box because the name is filled in from it.
            ActiveControl = txtServerLinkConfig;
        }

        public void Save()
        {
            if (InValid()) {
                return;
            }
            Write();
            Settings.Default.SERVER_LINK_USER = Settings.Default.SERVER_LINK_USER ?? new ServerLinkConfigurationSetting();
            var setting = Settings.Default.SERVER_LINK_USER.ServerLinkSettings;
            if (setting.Items.Any()) {
                // A name that is already stored shows the "exists" message and returns without
                // saving, leaving the dialog open. For example, adding "Main" when "Main" is
                // stored changes nothing.
                if (setting.Items.Select(x => x.Name).Contains(Model.Name)) {
                    txtServerLinkName.IsExists(lblServerLinkName.Text, TabAlignment.Right);
                    return;
                }
            }
            if (setting[Model.Name] == null) {
                // The settings get a new object holding only the name and encrypted connection,
                // not the dialog's Model instance.
                Settings.Default.SERVER_LINK_USER.ServerLinkSettings[Model.Name] = new ServerLinkSetting()
                {
                    Name = Model.Name,
                    ConnectionEncrypt = Model.ConnectionEncrypt,
                };
            }
            Settings.Default.Save();
            // Setting DialogResult closes the modal dialog and lets ShowDialog return OK to the
            // caller.
            DialogResult = DialogResult.OK;
        }

        public void ViewChangeLog()
        {
        }

        public void Write()
        {
            Model.Name = txtServerLinkName.Text;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on every keystroke, so partly pasted text usually fails to decrypt and clears
        /// ConnectionEncrypt until the full string parses. An empty box returns early and leaves
        /// the previous value in place.
        /// </summary>
        private void TxtServerLinkConfig_TextChanged(object sender, System.EventArgs e)
        {
            try {
                if (string.IsNullOrEmpty(txtServerLinkConfig.Text)) {
                    return;
                }
                var info = JsonConvert.DeserializeObject<LinkAppSetting>(Crypto.Decrypt(txtServerLinkConfig.Text,Crypto.Pwd));
                txtServerLinkName.Text = info.Name;
                // Only the URL is kept from the decrypted settings. It is encrypted again with the
                // same key before being stored on the model.
                Model.ConnectionEncrypt = Crypto.Encrypt(info.Url, Crypto.Pwd);
            }
            catch (Exception)
            {
                // A config that can't be read leaves no link to save.
                Model.ConnectionEncrypt = null;
            }
        }

        private void InitializeComponent()
        {
            this.btnOK = new Storm.Component.ExButtonLoading();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblServerLinkName = new Storm.Component.ExLabel();
            this.txtServerLinkName = new System.Windows.Forms.TextBox();
            this.txtServerLinkConfig = new System.Windows.Forms.TextBox();
            this.lblServerLinkConfig = new Storm.Component.ExLabel();
            this.btnClose = new Storm.Component.ExButtonLoading();
            this.container.SuspendLayout();
            this.SuspendLayout();
            // 
            // container
            // 
            this.container.Controls.Add(this.btnClose);
            this.container.Controls.Add(this.txtServerLinkConfig);
            this.container.Controls.Add(this.lblServerLinkConfig);
            this.container.Controls.Add(this.txtServerLinkName);
            this.container.Controls.Add(this.lblServerLinkName);
            this.container.Controls.Add(this.btnOK);
            this.container.Controls.Add(this.groupBox1);
            this.container.Size = new System.Drawing.Size(414, 208);
            this.container.Text = "container";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DefaultImage = null;
            this.btnOK.Executing = false;
            this.btnOK.Location = new System.Drawing.Point(226, 173);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.ShortcutAligment = Storm.Component.ExButtonLoading.Aligment.Right;
            this.btnOK.ShortcutText = "S";
            this.btnOK.Size = new System.Drawing.Size(100, 27);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "យល់ព្រម";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Location = new System.Drawing.Point(0, 166);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(414, 2);
            this.groupBox1.TabIndex = 30;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            // 
            // lblServerLinkName
            // 
            this.lblServerLinkName.AutoSize = true;
            this.lblServerLinkName.Location = new System.Drawing.Point(11, 118);
            this.lblServerLinkName.Margin = new System.Windows.Forms.Padding(2);
            this.lblServerLinkName.Name = "lblServerLinkName";
            this.lblServerLinkName.Required = true;
            this.lblServerLinkName.Size = new System.Drawing.Size(92, 19);
            this.lblServerLinkName.TabIndex = 41;
            this.lblServerLinkName.Text = "ឈ្មោះតំណរភ្ជាប់";
            // 
            // txtServerLinkName
            // 
            this.txtServerLinkName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtServerLinkName.Location = new System.Drawing.Point(124, 115);
            this.txtServerLinkName.Margin = new System.Windows.Forms.Padding(2);
            this.txtServerLinkName.Name = "txtServerLinkName";
            this.txtServerLinkName.Size = new System.Drawing.Size(268, 27);
            this.txtServerLinkName.TabIndex = 1;
            // 
            // txtServerLinkConfig
            // 
            this.txtServerLinkConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtServerLinkConfig.Location = new System.Drawing.Point(124, 22);
            this.txtServerLinkConfig.Margin = new System.Windows.Forms.Padding(2);
            this.txtServerLinkConfig.Multiline = true;
            this.txtServerLinkConfig.Name = "txtServerLinkConfig";
            this.txtServerLinkConfig.Size = new System.Drawing.Size(268, 89);
            this.txtServerLinkConfig.TabIndex = 0;
            this.txtServerLinkConfig.TextChanged += new System.EventHandler(this.TxtServerLinkConfig_TextChanged);
            // 
            // lblServerLinkConfig
            // 
            this.lblServerLinkConfig.AutoSize = true;
            this.lblServerLinkConfig.Location = new System.Drawing.Point(11, 25);
            this.lblServerLinkConfig.Margin = new System.Windows.Forms.Padding(2);
            this.lblServerLinkConfig.Name = "lblServerLinkConfig";
            this.lblServerLinkConfig.Required = true;
            this.lblServerLinkConfig.Size = new System.Drawing.Size(61, 19);
            this.lblServerLinkConfig.TabIndex = 43;
            this.lblServerLinkConfig.Text = "តំណរភ្ជាប់";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DefaultImage = null;
            this.btnClose.Executing = false;
            this.btnClose.Location = new System.Drawing.Point(330, 173);
            this.btnClose.Margin = new System.Windows.Forms.Padding(2, 3, 2, 2);
            this.btnClose.Name = "btnClose";
            this.btnClose.ShortcutAligment = Storm.Component.ExButtonLoading.Aligment.Right;
            this.btnClose.ShortcutText = "Q";
            this.btnClose.Size = new System.Drawing.Size(75, 27);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "បិទ";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // ServerLinkSetupDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 19F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(414, 229);
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.MaximizeBox = false;
            this.Name = "ServerLinkSetupDialog";
            this.Text = "ServerLinkConfiguraiton";
            this.container.ResumeLayout(false);
            this.container.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
