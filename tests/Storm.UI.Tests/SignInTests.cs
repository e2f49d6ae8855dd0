/*
 * Drives sign-in through the start-up path and through LoginDialog alone, checking what
 * ShareAPI.Instance and the main window end up holding. SignIn fills the two text boxes and clicks
 * the sign-in button by its caption; StartUpTests uses it too.
 */
using Newtonsoft.Json;
using Storm.Base.BaseModules;
using Storm.Base.Helpers;
using Storm.Domain.Helpers;
using Storm.Security.Interfaces;
using Storm.Security.Logics;
using Storm.UI.Interfaces;
using System.Windows.Forms;
using Xunit;

namespace Storm.UI.Tests
{
    public class SignInTests
    {
        internal static void SignIn(Form form, string userName, string password)
        {
            Ui.Find<TextBox>(form, "txtUserName").Text = userName;
            Ui.Find<TextBox>(form, "txtPassword").Text = password;
            Ui.Click(form, "ចូល");
        }

        [Fact]
        public void LoginDialog_RefusesAWrongPasswordThenOpensTheMainWindow()
        {
            Ui.UseLink("Stub");
            string main = null;

            // Each pair names the window expected next and what to do in it. A wrong password
            // brings a message box, after which the dialog is shown again for the right one.
            Ui.Run(() => Ui.Call(typeof(Program), "Main"),
                   (Ui.Is<LoginDialog>(), form => SignIn(form, "admin", "wrong")),
                   (Ui.MessageBox("មិនត្រឹមត្រូវ"), form => Ui.Click(form, "OK")),
                   (Ui.Is<LoginDialog>(), form => SignIn(form, "admin", "admin123")),
                   (Ui.Is<MainForm>(), form => { main = Ui.Text(form); form.Close(); }));

            Assert.Contains("សុខ សុភា (admin)", main);
            Assert.Contains("ភ្នំពេញ", main);
            // The user setting and the two settings come from the server's replies for this user.
            Assert.Equal(new[] { 3 }, ShareAPI.Instance.UserSetting.BranchIds);
            Assert.Equal(2, ShareAPI.Instance.Settings.Count);
        }

        [Fact]
        public void LoginDialog_RefusesEmptyFieldsWithoutAsking()
        {
            Ui.Run(() =>
            {
                using (var dialog = new LoginDialog())
                {
                    dialog.Save();
                    // Save returns at the validity check, so no request is made and the dialog
                    // stays open.
                    Assert.True(dialog.InValid());
                    Assert.Equal(DialogResult.None, dialog.DialogResult);
                }
            });
        }

        [Fact]
        public void HandedOverSession_OpensTheMainWindowWithoutSignIn()
        {
            Ui.UseLink("Stub");
            // The server link is set up here so Login can reach the server before Main runs.
            LocalVariable.ServerEncryptUrl = Crypto.Encrypt(Ui.StubUrl, Crypto.Pwd);
            LocalVariable.GetLinksToServer();
            var session = UserAPI.Instance.Login("cashier", "cashier123");
            // Clearing the live session means the main window can open only from the handed-over
            // JSON.
            ShareAPI.Instance.AuthorizedUser = null;
            Properties.Settings.Default.TMP_USER_AUTHORIZED_DATA = JsonConvert.SerializeObject(session);
            Properties.Settings.Default.Save();
            string main = null;

            Ui.Run(() => Ui.Call(typeof(Program), "Main"),
                   (Ui.Is<MainForm>(), form => { main = Ui.Text(form); form.Close(); }));

            Properties.Settings.Default.Reload();
            // Main empties the handed-over data after using it.
            Assert.Empty(Properties.Settings.Default.TMP_USER_AUTHORIZED_DATA);
            Assert.Contains("ចាន់ ដារ៉ា (cashier)", main);
            Assert.Equal(new[] { 4 }, ShareAPI.Instance.UserSetting.BranchIds);
            Assert.Equal("ចាន់ ដារ៉ា", ShareAPI.Instance.UserProfile.FullName);
        }
    }
}
