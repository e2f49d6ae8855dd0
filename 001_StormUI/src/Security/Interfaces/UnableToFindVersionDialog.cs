/*
 * Shows a message about the server connection with two ways out. A link hands this dialog to
 * ShowSettingFn so the server links can be changed, and a button closes it.
 */
using Storm.Component;
using System;
using System.Windows.Forms;

namespace Storm.Security.Interfaces
{
    /// <summary>Tells that the server could not be reached, with a link to the server-link settings.</summary>
    public class UnableToFindVersionDialog : ExDialog
    {
        /// <summary>
        /// Null means the link does nothing.
        /// </summary>
        public static Action<Form> ShowSettingFn { get; set; }

        private Label lblMessage;
        private LinkLabel lnkSetting;
        private ExButtonLoading btnClose;

        public UnableToFindVersionDialog(string message)
        {
            InitializeComponent();
            Text = Storm.Domain.Resources.ServerConfiguration;
            // A null or empty message falls back to the shared unable-to-connect text.
            lblMessage.Text = string.IsNullOrEmpty(message) ? Storm.Domain.Resources.MsgUnableToConnectServer : message;
        }

        private void LnkSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowSettingFn?.Invoke(this);
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.lnkSetting = new System.Windows.Forms.LinkLabel();
            this.btnClose = new Storm.Component.ExButtonLoading();
            this.container.SuspendLayout();
            this.SuspendLayout();
            // 
            // container
            // 
            this.container.Controls.Add(this.lblMessage);
            this.container.Controls.Add(this.lnkSetting);
            this.container.Controls.Add(this.btnClose);
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(16, 16);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(360, 76);
            this.lblMessage.TabIndex = 0;
            // 
            // lnkSetting
            // 
            this.lnkSetting.AutoSize = true;
            this.lnkSetting.Location = new System.Drawing.Point(16, 110);
            this.lnkSetting.Name = "lnkSetting";
            this.lnkSetting.TabIndex = 1;
            this.lnkSetting.TabStop = true;
            this.lnkSetting.Text = "ការកំណត់តំណរភ្ជាប់";
            this.lnkSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkSetting_LinkClicked);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(296, 106);
            this.btnClose.Name = "btnClose";
            this.btnClose.ShortcutAligment = Storm.Component.ExButtonLoading.Aligment.Right;
            this.btnClose.ShortcutText = "Q";
            this.btnClose.Size = new System.Drawing.Size(80, 27);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "បិទ";
            this.btnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // UnableToFindVersionDialog
            // 
            this.AcceptButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(392, 148);
            this.Name = "UnableToFindVersionDialog";
            this.container.ResumeLayout(false);
            this.container.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
