/*
 * Runs parts of Program against a test server: socket start-up, a first run with no saved link,
 * and a server that cannot be reached.
 */
using Storm.Base.BaseModules;
using Storm.Base.Helpers;
using Storm.Domain.Helpers;
using Storm.Security.Interfaces;
using Storm.UI.Interfaces;
using System;
using System.Threading;
using Xunit;

namespace Storm.UI.Tests
{
    public class StartUpTests
    {
        [Fact]
        public void StartSocketIo_FindsTheServerLinksAndJoinsTheSessionRoom()
        {
            LocalVariable.ServerEncryptUrl = Crypto.Encrypt(Ui.StubUrl, Crypto.Pwd);
            var joined = new ManualResetEventSlim();
            string room = null;

            Ui.Call(typeof(Program), "StartSocketIo");
            // The handler records the room name once the socket reports a join.
            ShareAPI.Instance.Socket.On("roomJoined", x => { room = x.ToString(); joined.Set(); });

            // Both URLs come from the one encrypted server URL: the API URL adds /api, and the
            // socket URL is the URL itself.
            Assert.Equal(Ui.StubUrl + "/api", LocalVariable.ApiUrl);
            Assert.Equal(Ui.StubUrl, LocalVariable.SocketIoUrl);
            Assert.True(joined.Wait(TimeSpan.FromSeconds(15)));
            // The room joined is named by the session id.
            Assert.Equal(ShareAPI.Instance.SessionId.ToString(), room);
            ShareAPI.Instance.Socket.Close();
        }

        [Fact]
        public void FirstRun_SavesTheDefaultLink()
        {
            var settings = Properties.Settings.Default;
            // Clearing both settings makes Main behave as on a first run.
            settings.USER_SERVER_LINK = string.Empty;
            settings.SERVER_LINK_USER = null;
            settings.Save();

            Ui.Run(() => Ui.Call(typeof(Program), "Main"),
                   (Ui.Is<LoginDialog>(), form => SignInTests.SignIn(form, "admin", "admin123")),
                   (Ui.Is<MainForm>(), form => form.Close()));

            settings.Reload();
            Assert.Equal("Local", settings.USER_SERVER_LINK);
            var link = settings.SERVER_LINK_USER.ServerLinkSettings["Local"];
            Assert.Equal("http://127.0.0.1:5080", Crypto.Decrypt(link.ConnectionEncrypt, Crypto.Pwd));
        }

        [Fact]
        public void UnreachableServer_ShowsTheDialogWhoseLinkOpensTheServerLinks()
        {
            Ui.UseLink("Closed", "http://127.0.0.1:9");

            // Closing the server-link window returns to the same message dialog, which is then
            // closed by its button.
            Ui.Run(() => Ui.Call(typeof(Program), "Main"),
                   (Ui.Is<UnableToFindVersionDialog>(), form => Ui.ClickLink(form, "lnkSetting")),
                   (Ui.Is<ServerLinkConfiguraitonDialog>(), form => form.Close()),
                   (Ui.Is<UnableToFindVersionDialog>(), form => Ui.Click(form, "បិទ")));
        }
    }
}
