/*
 * Starts the Windows Forms client and runs a fixed sequence in which each step relies on state set
 * by the ones before it. It sets the thread culture, registers report folders and resource
 * managers, and publishes the app version. It picks the active server link from user settings,
 * seeding it from a built-in encrypted default on first run. It then connects a Socket.IO client
 * and runs tray checks. Next it checks the client version against the server and may hand off to
 * Updater.exe. Finally it either resumes a stored authorized session or shows the login dialog
 * before running MainForm. State is shared through ShareAPI.Instance, LocalVariable and
 * Settings.Default, so moving a step can leave a later one reading unset values.
 */
using Quobject.EngineIoClientDotNet.Client.Transports;
using Newtonsoft.Json;
using Quobject.SocketIoClientDotNet.Client;
using Storm.Base.BaseModules;
using Storm.Base.Helpers;
using Storm.Base.Logics;
using Storm.Component;
using Storm.Component.Helpers;
using Storm.Component.Properties;
using Storm.Component.Tray;
using Storm.Domain;
using Storm.Domain.Helpers;
using Storm.Domain.Models;
using Storm.Domain.OutfaceModels;
using Storm.OnlineRegister.Domain;
using Storm.Report.Helpers;
using Storm.Tray.Helpers;
using Storm.Security.Interfaces;
using Storm.Security.Logics;
using Storm.UI.Interfaces;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Storm.DI.Domain;
using Storm.Base.Domain.Helps;
using Settings = Storm.UI.Properties.Settings;

namespace Storm.UI
{
    /// <summary>Program.</summary>
    internal static class Program
    {
        #region Method

        /// <summary>The main entry point for the application.</summary>
        [STAThread]
        private static void Main()
        {
            // Both calls must run before any form or dialog is created, which is why they sit
            // outside the try and ahead of everything else.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                // Both cultures are set on the UI thread before anything formats text or numbers,
                // so every dialog shown later uses FormatHelper.Khmer.
                Thread.CurrentThread.CurrentUICulture = FormatHelper.Khmer;
                Thread.CurrentThread.CurrentCulture = FormatHelper.Khmer;

                // The FileVersion of the running assembly is the client version that the server
                // check compares against.
                string version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

                // Every report folder is registered with the same High priority; a new report area
                // needs its own line here.
                ReportHelper.Instance.RegisterPath("Reports", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/Audit", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/Billing", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/GL", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/Consolidate", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/AdminOnlineRegister", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/CounterSession", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/Customer", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/Payment", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/AgeOfDebt", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/Bond", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/Power", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/Security", ReportHelper.Priority.High);
                ReportHelper.Instance.RegisterPath("Reports/DI", ReportHelper.Priority.High);
                // IsUptodateVersion reads AppVersion, so it must be set before ValideVersion runs;
                // a malformed FileVersion throws here and reaches the outer catch.
                ShareAPI.Instance.AppVersion = version.ToVersion();
                Component.ResourceHelper.Register(Domain.Resources.ResourceManager); // register for many projects
                Component.ResourceHelper.Register(OnlineRegister.Domain.Resources.ResourceManager); // register for many projects
                Component.ResourceHelper.Register(Base.Domain.Resource.ResourceManager); // register for many projects
                Component.ResourceHelper.Register(DIResources.ResourceManager); // register for many projects

                // This second registry receives only the Base and DI resource managers, not all
                // four registered above.
                Base.Domain.Helps.ResourceHelper.AddResourceManager(Base.Domain.Resource.ResourceManager);
                Base.Domain.Helps.ResourceHelper.AddResourceManager(DIResources.ResourceManager);

                // first time: if the user setting is empty, load the default link
                if (string.IsNullOrEmpty(Settings.Default.USER_SERVER_LINK))
                {
                    // The container is created if absent so the indexer on the next lines has
                    // something to write into or read from.
                    Settings.Default.SERVER_LINK_USER = Settings.Default.SERVER_LINK_USER ?? new ServerLinkConfigurationSetting();
                    // The built-in default link is decrypted with Crypto.Pwd and parsed as JSON;
                    // its URL is then re-encrypted so only the encrypted form is stored in
                    // settings.
                    LinkAppSetting linkAppSetting = JsonConvert.DeserializeObject<LinkAppSetting>(Crypto.Decrypt(LocalVariable.DefaultLink, Crypto.Pwd));
                    var encryptUrl = Crypto.Encrypt(linkAppSetting.Url, Crypto.Pwd);
                    Settings.Default.SERVER_LINK_USER.ServerLinkSettings[linkAppSetting.Name] = new ServerLinkSetting { Name = linkAppSetting.Name, ConnectionEncrypt = encryptUrl };
                    Settings.Default.USER_SERVER_LINK = linkAppSetting.Name;
                    // Saving here means the next launch finds USER_SERVER_LINK set and takes the
                    // else branch.
                    Settings.Default.Save();

                    // LocalVariable carries the chosen link's encrypted URL and name into the rest
                    // of startup.
                    LocalVariable.ServerEncryptUrl = encryptUrl;
                    LocalVariable.ServerLinkName = linkAppSetting.Name;

                }
                else
                {
                    Settings.Default.SERVER_LINK_USER = Settings.Default.SERVER_LINK_USER ?? new ServerLinkConfigurationSetting();
                    // load from user settings
                    var serverLinkSetting = Settings.Default.SERVER_LINK_USER.ServerLinkSettings[Settings.Default.USER_SERVER_LINK];
                    LocalVariable.ServerEncryptUrl = serverLinkSetting.ConnectionEncrypt;
                    LocalVariable.ServerLinkName = serverLinkSetting.Name;
                }

                // The login dialog's settings action opens the server link editor, which uses
                // GeneralProcess.UpdateServerLink to apply changes.
                LoginDialog.ShowSettingFn = lg =>
                {
                    var dlg = new ServerLinkConfiguraitonDialog(GeneralProcess.UpdateServerLink);
                    dlg.ShowDialog();
                };

                // If the socket cannot be set up, startup stops: the version dialog is shown with
                // an empty message, its settings action is wired to the link editor, and Main
                // returns without running the app.
                try
                {
                    StartSocketIo();
                }
                catch (Exception)
                {

                    // config the method action
                    UnableToFindVersionDialog.ShowSettingFn = lg =>
                    {
                        var dlg = new ServerLinkConfiguraitonDialog(GeneralProcess.UpdateServerLink);
                        dlg.ShowDialog();
                    };

                    var frm = new UnableToFindVersionDialog("");
                    frm.ShowDialog();
                    return;
                }

                TrayHelper.ValidateService();

                // In production mode an empty string is passed instead of the link name.
                TrayHelper.ValidateAppSetting(LocalVariable.ProductionMode ? string.Empty : LocalVariable.ServerLinkName,
                                               LocalVariable.SocketIoUrl,
                                               LocalVariable.CCSocketIO);

                // False means the version check failed or the user declined an offered update;
                // accepting an update ends the process inside the check.
                if (ValideVersion() is false)
                {
                    return;
                }

                // A stored authorized session skips the login dialog. The data is used once and
                // cleared and saved at once, so the next launch goes through login again.
                if (!string.IsNullOrEmpty(Settings.Default.TMP_USER_AUTHORIZED_DATA))
                {
                    // Each resumed session gets a fresh SessionId.
                    ShareAPI.Instance.SessionId = Guid.NewGuid();
                    var au = JsonConvert.DeserializeObject<AuthorizeModel>(Settings.Default.TMP_USER_AUTHORIZED_DATA);
                    ShareAPI.Instance.AuthorizedUser = au;
                    ShareAPI.Instance.Branch = au.Branch;
                    ShareAPI.Instance.Company = au.Company;
                    Settings.Default.TMP_USER_AUTHORIZED_DATA = string.Empty; // clear after use
                    Settings.Default.Save();

                    // Any failure while loading settings, profile or user data is replaced by a
                    // single MsgUrlNotValide exception, which the outer catch shows.
                    try
                    {
                        LocalVariable.GetLinksToServer();
                        // Load app settings
                        var setting = SettingAPI.Instance.Search(new SettingSearch { });
                        ShareAPI.Instance.Settings = setting;

                        ShareAPI.Instance.UserProfile = UserProfileAPI.Instance.GetCurrentUserProfile();
                        ShareAPI.Instance.UserSetting = UserAPI.Instance.Find(au.UserId)?.UserSetting;
                    }
                    catch (Exception)
                    {

                        throw new Exception(Domain.Resources.MsgUrlNotValide);
                    }

                    // The tray profile is updated only when User, Branch and Company are all set.
                    if (ShareAPI.Instance.User != null && ShareAPI.Instance.Branch != null && ShareAPI.Instance.Company != null)
                    {
                        TrayHelper.ValidateUserProfile(ShareAPI.Instance.User.Id,
                                                       ShareAPI.Instance.User.FullName,
                                                       ShareAPI.Instance.User.Name,
                                                       ShareAPI.Instance.Company.Id,
                                                       ShareAPI.Instance.Company.Code,
                                                       ShareAPI.Instance.Company.Name,
                                                       ShareAPI.Instance.Branch.Id,
                                                       ShareAPI.Instance.Branch.Code,
                                                       ShareAPI.Instance.Branch.Name);
                    }

                    try
                    {
                        // Application.Run blocks until MainForm closes; exceptions escaping it are
                        // rethrown to the outer catch.
                        Application.Run(new MainForm());
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                else
                {
                    // Without a stored session the login dialog decides: only OK runs MainForm,
                    // and any other result exits the thread.
                    var loginForm = new LoginDialog();
                    if (loginForm.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            Application.Run(new MainForm());
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                    else
                    {
                        Application.ExitThread();
                    }
                }
            }
            catch (Exception ex1)
            {
                // Every startup failure not handled earlier, including those rethrown from
                // MainForm, ends here as an error box.
                MsgBox.ShowError(ex1);
            }
        }
        /// <summary>
        /// Runs the async check synchronously through .Result, so its exceptions arrive wrapped in
        /// an AggregateException. That is why the messages are read from InnerException. Both
        /// failure paths show UnableToFindVersionDialog and return false; when the doubly nested
        /// message equals the text "ServiceUnavailable", the dialog gets an empty message instead
        /// of the error text.
        /// </summary>
        private static bool ValideVersion()
        {

            bool isValide = false;
            bool isUptodateVersion = false;

            try
            {
                isUptodateVersion = IsUptodateVersion().Result;
                isValide = true;

            }
            catch (Exception ex)
            {
                // config the method action
                UnableToFindVersionDialog.ShowSettingFn = lg =>
                {
                    var dlg = new ServerLinkConfiguraitonDialog(GeneralProcess.UpdateServerLink);
                    dlg.ShowDialog();
                };

                if (ex.InnerException?.InnerException?.Message != HttpStatusCode.ServiceUnavailable.ToString())
                {
                    var frm = new UnableToFindVersionDialog(ex?.InnerException.Message ?? ex.Message);
                    frm.ShowDialog();
                    return false;
                }
                else
                {
                    var frm = new UnableToFindVersionDialog("");
                    frm.ShowDialog();
                    return false;
                }
            }


            // Reached only after the check completed; false here means the user declined the
            // offered update.
            if (isValide && !isUptodateVersion)
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// Compares the server's version with AppVersion in three cases. An older server prompts
        /// with MsgServerVersionNotEqualClientVersion. A server with the same major and minor
        /// returns true without a prompt. A newer major or minor prompts with
        /// MsgClientVersionNotEqualServerVersion. For example, with client 2.3.1, server 2.3.5
        /// returns true and server 2.4.0 prompts. With client 2.3.5, server 2.3.1 prompts, because
        /// the older-server test runs first.
        /// </summary>
        private static async Task<bool> IsUptodateVersion()
        {
            Storm.Domain.OutfaceModels.Version serverVersionModel = await AppLogic.Instance.GetServerVersionAsync();

            var serverVersion = serverVersionModel.AppVersion.ToVersion();
            var version = ShareAPI.Instance.AppVersion;
            if (serverVersion == null)
            {
                throw new Exception(ErrResx.MsgUnableToFindServerVersion);
            }

            if (serverVersion < version)
            {
                if (MsgBox.ShowQuestion(string.Format(Component.Properties.Resources.MsgServerVersionNotEqualClientVersion,
                    " v" + ShareAPI.Instance.AppVersion.ToString(),
                    " v" + serverVersion.ToString()), "", false)
                  == DialogResult.Yes)
                {
                    //Copy Userconfig
                    CopyUserConfig(serverVersionModel);

                    try
                    {
                        string arg = QuoteArgument(serverVersionModel.AppVersion) + " " + QuoteArgument(serverVersionModel.Url);
                        Process.Start(Path.Combine(Application.StartupPath, @"Updater.exe"), arg);

                        Environment.Exit(0);
                    }
                    catch (Exception ex)
                    {
                        // A failure to start the updater is rethrown with the same message, and
                        // ValideVersion shows it in the version dialog.
                        throw new Exception(ex.Message);
                    }

                }
                else
                {
                    // Declining the update returns false, so Main exits.
                    return false;
                }
                return true;
            }
            else
            if (serverVersion.Major == version.Major && serverVersion.Minor == version.Minor)
            {
                return true;
            }
            else
            if (serverVersion > version)
            {
                if (MsgBox.ShowQuestion(string.Format(ErrResx.MsgClientVersionNotEqualServerVersion,
                    " v" + ShareAPI.Instance.AppVersion.ToString(),
                    " v" + serverVersion.ToString()), "", false)
                  == DialogResult.Yes)
                {
                    //Copy Userconfig
                    CopyUserConfig(serverVersionModel);
                    try
                    {
                        string arg = QuoteArgument(serverVersionModel.AppVersion) + " " + QuoteArgument(serverVersionModel.Url);
                        Process.Start(Path.Combine(Application.StartupPath, @"Updater.exe"), arg);

                        Environment.Exit(0);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                }
                else
                {
                    return false;
                }
            }
            ///Nothing to do
            return true;

        }

       
        /// <summary>Quotes a value as a single command-line argument.</summary>
        /// <param name="value">The argument value.</param>
        private static string QuoteArgument(string value)
        {
            // Applies the Windows command-line quoting rules so the updater sees the value as one
            // argument. Backslashes are counted and written only once the next character is known:
            // before a quote they are doubled plus one, so that quote stays literal, and before
            // any other character they are written as they are. For example, a\"b becomes
            // "a\\\"b".
            var sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }
                sb.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not escaped: C:\dir\
            // becomes "C:\dir\\". A null value yields "".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>To the version.</summary>
        /// <param name="versionString">The version string.</param>
        public static System.Version ToVersion(this string versionString)
        {
            // System.Version needs two to four numeric parts, such as "1.2.3", and throws on null
            // or other formats.
            return new System.Version(versionString);
        }

        /// <summary>Copies the user configuration.</summary>
        /// <param name="sv">The server version.</param>
        private static void CopyUserConfig(Domain.OutfaceModels.Version sv)
        {
            try
            {
                //NOTE: For check runtime user config file
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                // The user.config sits in a folder named for the running version, so going up one
                // level and appending sv.AppVersion gives a sibling folder for the target version.
                var p = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(config.FilePath), @"..\"));
                var path = Path.Combine(p, sv.AppVersion);

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The copy overwrites any existing file in the target folder.
                File.Copy(config.FilePath, Path.Combine(path, Path.GetFileName(config.FilePath)), true);
            }
            catch (Exception ex)
            {
                // Errors are shown rather than thrown, so the update still starts if copying the
                // settings fails.
                MsgBox.ShowError(ex);
            }
        }

        private static void StartSocketIo()
        {
            /// Load link then update setting
            LocalVariable.GetLinksToServer();

            // Certificate validation stays on, the socket connects and reconnects automatically,
            // transport upgrade is off, and WebSocket is listed before polling.
            var options = new Quobject.SocketIoClientDotNet.Client.IO.Options();
            options.IgnoreServerCertificateValidation = false;
            options.AutoConnect = true;
            options.Upgrade = false;
            options.Reconnection = true;
            options.Transports = System.Collections.Immutable.ImmutableList.Create(WebSocket.NAME, Polling.NAME);
            var webSocketURL = LocalVariable.SocketIoUrl;

            // The URL comes from LocalVariable.SocketIoUrl, which the call above refreshes. Any
            // exception from here propagates to Main, which stops startup.
            var socket = Quobject.SocketIoClientDotNet.Client.IO.Socket(webSocketURL, options);

            // it will join a socket that currently logging in
            socket.JoinRoom(ShareAPI.Instance.SessionId.ToString());

            // The socket is published on ShareAPI so code outside Program can use it.
            ShareAPI.Instance.Socket = socket;
        }

        #endregion Method
    }
}
