/*
 * Tests the version check against a stub server, directly and through the windows that run it.
 * Each test first sets the static encrypted server URL and application version, then calls
 * GetLinksToServer before anything contacts the server. The third test starts its own stub on port
 * 5091 that reports a newer version, calls Program's private ValideVersion, and answers the
 * resulting message box.
 */
using Storm.Base.BaseModules;
using Storm.Base.Helpers;
using Storm.Base.Logics;
using Storm.Domain.Helpers;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Storm.UI.Interfaces;
using Xunit;

namespace Storm.UI.Tests
{
    public class VersionTests
    {
        [Fact]
        public void GetServerVersionAsync_ReadsTheServersVersion()
        {
            LocalVariable.ServerEncryptUrl = Crypto.Encrypt(Ui.StubUrl, Crypto.Pwd);
            LocalVariable.GetLinksToServer();

            var version = AppLogic.Instance.GetServerVersionAsync().Result;

            Assert.Equal("1.0.0.0", version.AppVersion);
            Assert.EndsWith(".zip", version.Url);
        }

        [Fact]
        public void SplashScreen_ClosesWithOkAgainstAServerOfItsVersion()
        {
            LocalVariable.ServerEncryptUrl = Crypto.Encrypt(Ui.StubUrl, Crypto.Pwd);
            LocalVariable.GetLinksToServer();
            ShareAPI.Instance.AppVersion = new System.Version("1.0.0.0");
            var result = DialogResult.None;

            // With no steps, Run only waits for the dialog to close by itself, failing after 30
            // seconds.
            Ui.Run(() => result = new SplashScreenDialog().ShowDialog());

            Assert.Equal(DialogResult.OK, result);
        }

        [Fact]
        public void NewerServer_AnsweredNo_EndsStartUp()
        {
            // Climbs five folders from the test output directory to the stub script.
            var stub = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/server/server.js"));
            var start = new ProcessStartInfo("node", $"\"{stub}\"") { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["STUB_PORT"] = "5091";
            start.EnvironmentVariables["STUB_VERSION"] = "1.1.0.0";
            var server = Process.Start(start);
            try
            {
                // Blocks until the stub prints its first line, so the check does not run before
                // the stub is up.
                server.StandardOutput.ReadLine();
                LocalVariable.ServerEncryptUrl = Crypto.Encrypt("http://127.0.0.1:5091", Crypto.Pwd);
                LocalVariable.GetLinksToServer();
                ShareAPI.Instance.AppVersion = new System.Version("1.0.0.0");
                object valid = null;

                Ui.Run(() => valid = Ui.Call(typeof(Program), "ValideVersion"),
                       (Ui.MessageBox("v1.1.0.0"), form => Ui.Click(form, "No")));

                Assert.Equal(false, valid);
            }
            finally
            {
                // Runs in finally so the stub is stopped even when an assertion fails.
                server.Kill();
            }
        }
    }
}
