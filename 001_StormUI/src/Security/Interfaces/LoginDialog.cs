/*
 * Collects a user name and password and checks that both are filled. It then signs in through
 * UserAPI and stores the session, settings, profile and user setting in ShareAPI.Instance before
 * passing the user to the tray helper. Any failure along that path clears the stored session,
 * shows the error and leaves the dialog open; success closes it with OK.
 */
using Storm.Base.BaseModules;
using Storm.Component;
using Storm.Component.Helpers;
using Storm.Component.Tray;
using Storm.Domain.Models;
using Storm.Security.Logics;
using System;
using System.Windows.Forms;

namespace Storm.Security.Interfaces
{
    /// <summary>Signs in at the server and loads what the signed-in user works with.</summary>
    public class LoginDialog : ExDialog
    {
        /// <summary>
        /// Set from outside; while null, the settings link does nothing.
        /// </summary>
        public static Action<Form> ShowSettingFn { get; set; }

        private ExLabel lblUserName;
        private TextBox txtUserName;
        private ExLabel lblPassword;
        private TextBox txtPassword;
        private LinkLabel lnkSetting;
        private ExButtonLoading btnOK;
        private ExButtonLoading btnCancel;

        public LoginDialog()
        {
            InitializeComponent();
            Text = "ចូលប្រើប្រាស់";
            InitEvent();
            Read();
        }

        public void InitEvent()
        {
            txtUserName.RegisterEnglishInputWith(new Control[] { txtPassword });
        }

        public bool InValid()
        {
            // The non-short-circuit | runs both checks, so an empty password is flagged even when
            // the user name is empty too.
            return !txtUserName.IsValidRequired(lblUserName.Text, TabAlignment.Right)
                 | !txtPassword.IsValidRequired(lblPassword.Text, TabAlignment.Right);
        }

        public void Read()
        {
            ActiveControl = txtUserName;
        }

        /// <summary>Signs in; on success ShareAPI holds the session and what it loads, the tray gets the user, and the dialog closes with OK.</summary>
        public void Save()
        {
            if (InValid())
            {
                return;
            }
            // Marks the button busy during the server calls. The finally block resets it on
            // success and failure alike.
            btnOK.Executing = true;
            try
            {
                var au = UserAPI.Instance.Login(txtUserName.Text, txtPassword.Text);
                ShareAPI.Instance.AuthorizedUser = au;
                ShareAPI.Instance.Branch = au.Branch;
                ShareAPI.Instance.Company = au.Company;
                // These loads run after AuthorizedUser is set, and an exception from any of them
                // lands in the catch below.
                ShareAPI.Instance.Settings = SettingAPI.Instance.Search(new SettingSearch { });
                ShareAPI.Instance.UserProfile = UserProfileAPI.Instance.GetCurrentUserProfile();
                // If Find returns null, UserSetting becomes null rather than failing the sign-in.
                ShareAPI.Instance.UserSetting = UserAPI.Instance.Find(au.UserId)?.UserSetting;
                TrayHelper.ValidateUserProfile(au.User.Id, au.User.FullName, au.User.Name,
                                               au.Company.Id, au.Company.Code, au.Company.Name,
                                               au.Branch.Id, au.Branch.Code, au.Branch.Name);
                // Setting OK here closes the dialog when it is shown modally.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                ShareAPI.Instance.AuthorizedUser = null;
                MsgBox.ShowError(ex);
            }
            finally
            {
                btnOK.Executing = false;
            }
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            Save();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void LnkSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowSettingFn?.Invoke(this);
        }

        private void InitializeComponent()
        {
            this.lblUserName = new Storm.Component.ExLabel();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new Storm.Component.ExLabel();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lnkSetting = new System.Windows.Forms.LinkLabel();
            this.btnOK = new Storm.Component.ExButtonLoading();
            this.btnCancel = new Storm.Component.ExButtonLoading();
            this.container.SuspendLayout();
            this.SuspendLayout();
            // 
            // container
            // 
            this.container.Controls.Add(this.lblUserName);
            this.container.Controls.Add(this.txtUserName);
            this.container.Controls.Add(this.lblPassword);
            this.container.Controls.Add(this.txtPassword);
            this.container.Controls.Add(this.lnkSetting);
            this.container.Controls.Add(this.btnOK);
            this.container.Controls.Add(this.btnCancel);
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(16, 24);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Required = true;
            this.lblUserName.Text = "ឈ្មោះអ្នកប្រើប្រាស់";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(140, 20);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(220, 27);
            this.txtUserName.TabIndex = 0;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(16, 64);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Required = true;
            this.lblPassword.Text = "ពាក្យសម្ងាត់";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(140, 60);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(220, 27);
            this.txtPassword.TabIndex = 1;
            // 
            // lnkSetting
            // 
            this.lnkSetting.AutoSize = true;
            this.lnkSetting.Location = new System.Drawing.Point(16, 118);
            this.lnkSetting.Name = "lnkSetting";
            this.lnkSetting.TabIndex = 4;
            this.lnkSetting.TabStop = true;
            this.lnkSetting.Text = "ការកំណត់តំណរភ្ជាប់";
            this.lnkSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkSetting_LinkClicked);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(160, 112);
            this.btnOK.Name = "btnOK";
            this.btnOK.ShortcutAligment = Storm.Component.ExButtonLoading.Aligment.Right;
            this.btnOK.ShortcutText = "S";
            this.btnOK.Size = new System.Drawing.Size(100, 27);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "ចូល";
            this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(268, 112);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ShortcutAligment = Storm.Component.ExButtonLoading.Aligment.Right;
            this.btnCancel.ShortcutText = "Q";
            this.btnCancel.Size = new System.Drawing.Size(92, 27);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "បោះបង់";
            this.btnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
            // 
            // LoginDialog
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(380, 156);
            this.Name = "LoginDialog";
            this.container.ResumeLayout(false);
            this.container.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
