/*
 * Tests the server-link dialogs against the saved user settings: a pasted encrypted config is
 * saved under its own name, empty input or an existing name is refused, and only a link not in use
 * can be removed. Each test saves settings before the dialog runs and reloads them afterwards. The
 * assertions therefore check what was stored, not what stayed in memory.
 */
using Storm.Base.Helpers;
using Storm.Component;
using Storm.Domain.Helpers;
using Storm.UI.Interfaces;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Storm.UI.Tests
{
    public class ServerLinkTests
    {
        /// <summary>
        /// Encrypted JSON with a name and URL, in the form the setup dialog accepts as a pasted
        /// config.
        /// </summary>
        private static readonly string Config = Crypto.Encrypt("{\"Name\":\"Branch 2\",\"Url\":\"http://localhost:5080\"}", Crypto.Pwd);

        private static ServerLinkSettingList Links => Properties.Settings.Default.SERVER_LINK_USER.ServerLinkSettings;

        [Fact]
        public void SetupDialog_PastedConfigIsSavedEncrypted()
        {
            Ui.UseLink("Local");
            // A link named ServerLink does not keep a new one from being saved.
            Links["ServerLink"] = new ServerLinkSetting { Name = "ServerLink", ConnectionEncrypt = Config };
            Properties.Settings.Default.Save();
            Ui.Run(() =>
            {
                using (var dialog = new ServerLinkSetupDialog(GeneralProcess.Add, new ServerLinkSetting()))
                {
                    // Pasting the config fills the name field from it, as the next assert checks.
                    Ui.Find<TextBox>(dialog, "txtServerLinkConfig").Text = Config;
                    Assert.Equal("Branch 2", Ui.Find<TextBox>(dialog, "txtServerLinkName").Text);

                    Ui.Click(dialog, "យល់ព្រម");

                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
            });

            Properties.Settings.Default.Reload();
            // The stored link keeps only the URL, encrypted, under the name taken from the config.
            Assert.Equal("http://localhost:5080", Crypto.Decrypt(Links["Branch 2"].ConnectionEncrypt, Crypto.Pwd));
        }

        [Fact]
        public void SetupDialog_RefusesEmptyFieldsAndAnExistingName()
        {
            // Branch 2 is the link in use, so the config's name already exists.
            Ui.UseLink("Branch 2");
            Ui.Run(() =>
            {
                using (var dialog = new ServerLinkSetupDialog(GeneralProcess.Add, new ServerLinkSetting()))
                {
                    // With every field empty, Save refuses and DialogResult stays None.
                    dialog.Save();
                    Assert.Equal(DialogResult.None, dialog.DialogResult);

                    Ui.Find<TextBox>(dialog, "txtServerLinkConfig").Text = Config;
                    dialog.Save();
                    Assert.Equal(DialogResult.None, dialog.DialogResult);
                }
            });

            Properties.Settings.Default.Reload();
            // Exactly one link remains, so neither refused save stored a new one.
            Assert.Single(Links.Items);
        }

        [Fact]
        public void ConfigurationDialog_RemovesALinkNotInUse()
        {
            Ui.UseLink("Local");
            Links["Branch 2"] = new ServerLinkSetting { Name = "Branch 2", ConnectionEncrypt = Config };
            Properties.Settings.Default.Save();
            Ui.Run(() =>
            {
                using (var dialog = new ServerLinkConfiguraitonDialog(GeneralProcess.Setting))
                {
                    var rows = Ui.Find<Panel>(dialog, "pnServerLink").Controls.OfType<ServerLinkList>().ToList();
                    Assert.Equal(2, rows.Count);

                    // Clicking the picture on each row tries to remove it; only the row not in use
                    // goes.
                    Ui.RaiseClick(rows.Single(x => x.ServerNameLabel == "Local").Controls.OfType<PictureBox>().Single());
                    Ui.RaiseClick(rows.Single(x => x.ServerNameLabel == "Branch 2").Controls.OfType<PictureBox>().Single());

                    Assert.Equal(new[] { "Local" }, Ui.Find<Panel>(dialog, "pnServerLink").Controls.OfType<ServerLinkList>().Select(x => x.ServerNameLabel));
                }
            });

            Properties.Settings.Default.Reload();
            Assert.Equal(new[] { "Local" }, Links.Items.Select(x => x.Name));
        }
    }
}
