using Storm.Base.BaseModules;
using Storm.Tray.Domain;
using Storm.Tray.Helpers;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Storm.Component.Tray
{
    /// <summary>Hands the link and the signed-in user over to Storm.Tray through the files it reads
    /// when it starts; a changed file starts the tray again, and the new tray ends the old one.</summary>
    public static class TrayHelper
    {
        private static string TrayPath => Path.Combine(Application.StartupPath, "Storm.Tray.exe");

        /// <summary>Starts the tray when none runs.</summary>
        public static void ValidateService()
        {
            if (Process.GetProcessesByName("Storm.Tray").Length == 0)
            {
                StartTray();
            }
        }

        public static void ValidateAppSetting(string linkName, string socketUrl, string ccSocketUrl)
        {
            var model = new AppSettingModel { ServerLinkName = linkName, SocketUrl = socketUrl, CCSocketUrl = ccSocketUrl };
            if (Save(LocalStorage.LoadAppSetting(), model, LocalStorage.SaveAppSetting))
            {
                StartTray();
            }
        }

        /// <summary>Saves the user's profile and, from ShareAPI.UserSetting, the user's branch and station ids.</summary>
        public static void ValidateUserProfile(int userId, string fullName, string name, int companyId, string companyCode, string companyName, int branchId, string branchCode, string branchName)
        {
            var profile = new UserProfile
            {
                Id = userId,
                FullName = fullName,
                Email = name,
                CompanyId = companyId,
                CompanyCode = companyCode,
                Company = companyName,
                BranchId = branchId,
                BranchCode = branchCode,
                Branch = branchName,
            };
            var userSetting = new UserSettingModel
            {
                BranchIds = ShareAPI.Instance.UserSetting?.BranchIds,
                StationIds = ShareAPI.Instance.UserSetting?.StationIds,
            };
            var changed = Save(LocalStorage.LoadUserProfile(), profile, LocalStorage.SaveUserProfile);
            if (Save(LocalStorage.LoadUserSetting(), userSetting, LocalStorage.SaveUserSetting) || changed)
            {
                StartTray();
            }
        }

        /// <summary>Saves the model when it differs from the saved one; true when it did.</summary>
        private static bool Save<T>(T saved, T model, Func<T, bool> save)
        {
            return JsonHelper.Serialize(saved) != JsonHelper.Serialize(model) && save(model);
        }

        private static void StartTray()
        {
            if (File.Exists(TrayPath))
            {
                Process.Start(TrayPath);
            }
        }
    }
}
