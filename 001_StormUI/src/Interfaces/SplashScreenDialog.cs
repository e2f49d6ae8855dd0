/*
 * Shows a splash image and, on load, checks whether the client version agrees with the server's.
 * The form then closes with DialogResult OK to continue or Cancel. Any exception while fetching or
 * parsing the server version counts as a failed connection. In that case the splash hides, and
 * UnableToFindVersionDialog is shown with the error text; its settings action opens the server
 * link list so another link can be picked. When the versions differ, the user may launch
 * Updater.exe, which ends this process.
 */
using Storm.Base.BaseModules;
using Storm.Base.Helpers;
using Storm.Base.Logics;
using Storm.Component;
using Storm.Security.Logics;
using Storm.UI.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Storm.Security.Interfaces;
using Storm.Domain.OutfaceModels;

namespace Storm.UI.Interfaces
{
    public class SplashScreenDialog : Form
    {
        private IContainer components = null;

        public SplashScreenDialog()
        {
            InitializeComponent();
            Text = "Brideria Billing System";
        }

        private void SplashScreenDialog_Load(object sender, EventArgs e)
        {
            Read();
        }

        /// <summary>
        /// async void because it is started from the Load handler; nothing awaits it, so its
        /// exceptions are caught here. An error only shows a message and leaves DialogResult unset.
        /// </summary>
        private async void Read()
        {
            // Keeps the splash on screen for at least a second before the check starts.
            await Task.Delay(1000);
            try {
                if (await ValideVersion()) {
                    DialogResult = DialogResult.OK;
                    return;
                }
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception e)
            {
                MsgBox.ShowError(e);
                return;
            }
        }

        private async Task<bool> ValideVersion()
        {
            bool isConnectedToServer = false;
            bool isUptodateVersion = false;
            string message = string.Empty;

            try {
                isUptodateVersion = await IsUptodateVersion();
                isConnectedToServer = true;
            }
            catch (Exception e) {
                isConnectedToServer = false;
                message = e.Message;
                Hide();
            }

            // A failed lookup always ends in false, and Read turns that into Cancel.
            if (!isConnectedToServer) {
                UnableToFindVersionDialog.ShowSettingFn =  (lg) => {
                    new ServerLinkConfiguraitonDialog(GeneralProcess.Setting).ShowDialog();
                };
                new UnableToFindVersionDialog(message).ShowDialog();
                return false;
            }

            if (isConnectedToServer && !isUptodateVersion) {
                return false;
            }
            return true;
        }

        private async Task<bool> IsUptodateVersion()
        {
            var newVersion = await AppLogic.Instance.GetServerVersionAsync();
            // The Version constructor throws on a malformed string, which ValideVersion treats as
            // a connection failure.
            var serverVersion = new System.Version(newVersion.AppVersion);
            var appVersion = ShareAPI.Instance.AppVersion;
            if (serverVersion == null) {
                throw new Exception(Storm.Domain.ErrResx.MsgUnableToFindServerVersion);
            }

            // Only major and minor are compared. For example, server 2.3.9 and client 2.3.1 pass,
            // since build and revision are ignored.
            if (serverVersion.Major == appVersion.Major) {
                if (serverVersion.Minor == appVersion.Minor) {
                    return true;
                }
            }
            // Reached when major or minor differ, such as server 2.4.0 against client 2.3.1.
            if (serverVersion != appVersion) {
                Hide();
                if (MsgBox.ShowQuestion(string.Format(Storm.Domain.ErrResx.MsgClientVersionNotEqualServerVersion, " v" + ShareAPI.Instance.AppVersion.ToString(), " v" + serverVersion.ToString()), "", false) == DialogResult.Yes) {
                    try {
                        // The updater receives the server's version string and URL as one
                        // space-separated argument line.
                        var argument = newVersion.AppVersion + " " + newVersion.Url;
                        Process.Start(Path.Combine(Application.StartupPath, "Updater.exe"), argument);
                        // Ends this client at once after the updater starts.
                        Environment.Exit(0);
                    }
                    catch (Exception e) {
                        throw new Exception(e.Message);
                    }
                }
                else
                {
                    // Declining the update yields false, so the splash closes with Cancel.
                    return false;
                }
                return true;
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreenDialog));
            this.SuspendLayout();
            // 
            // SplashScreenDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::Storm.UI.Properties.Resources.splash;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.ClientSize = new System.Drawing.Size(680, 453);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SplashScreenDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.SplashScreenDialog_Load);
            this.ResumeLayout(false);

        }
    }
}
