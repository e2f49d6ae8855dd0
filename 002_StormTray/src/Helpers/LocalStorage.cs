/*
 * Persists app settings, user settings and the user profile as JSON files in a per-user local
 * application-data folder, creating the folder and empty files on first access. Each Load reads
 * the whole file and deserializes it through JsonHelper, so empty or malformed files yield null;
 * user settings get a default model instead. Each Save falls back to the matching object in
 * Shared.Ins when passed null, serializes it and overwrites the file.
 */
using Storm.Tray.Domain;
using System;
using System.Collections.Generic;
using System.IO;


namespace Storm.Tray.Helpers
{
    public class LocalStorage
    {
        /// <summary>
        /// Root folder under LocalApplicationData with two fixed subfolders; LogHelper writes its
        /// log file here too.
        /// </summary>
        public static readonly string AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BRIDERIA_POWER_TECHNOLOGY_CO", "PriveTro");
        private static readonly string _AppSettingFileName = "appsetting.tray.json";
        private static readonly string _UserSettingFileName = "usersetting.tray.json";
        private static readonly string _UserProfileFileName = "userprofile.tray.json";
        /// <summary>
        /// Full paths are rebuilt on each access from AppDataPath and the private file names.
        /// </summary>
        public static string AppSettingFileName => Path.Combine(AppDataPath, _AppSettingFileName);
        public static string UserSettingFileName => Path.Combine(AppDataPath, _UserSettingFileName);
        public static string UserProfileFileName => Path.Combine(AppDataPath, _UserProfileFileName);

        public static AppSettingModel? LoadAppSetting()
        {
            var content = ReadFileText(AppSettingFileName);
            var model = JsonHelper.Deserialize<AppSettingModel>(content);
            return model;
        }
        public static bool SaveAppSetting(AppSettingModel? model = null)
        {
            // A null argument falls back to Shared.Ins.AppSetting. If that is also null, the file
            // receives the JSON literal null, which loads back as null.
            model ??= Shared.Ins.AppSetting;
            var content = JsonHelper.Serialize(model);
            return WriteFileText(AppSettingFileName, content);
        }
        public static UserSettingModel? LoadUserSetting()
        {
            var content = ReadFileText(UserSettingFileName);
            var model = JsonHelper.Deserialize<UserSettingModel>(content);
            // Missing or unparsable settings become a fresh model whose StationIds holds 0 through
            // 499, 500 entries in all; this default is not written to disk here.
            if (model == null)
            {
                model = new UserSettingModel();
                model.StationIds = new List<int>();
                for (int i = 0; i < 500; i++)
                {
                    model.StationIds.Add(i);
                }
            }
            return model;
        }
        public static bool SaveUserSetting(UserSettingModel? model = null)
        {
            model ??= Shared.Ins.UserSetting;
            var content = JsonHelper.Serialize(model);
            return WriteFileText(UserSettingFileName, content);
        }
        public static UserProfile? LoadUserProfile()
        {
            var content = ReadFileText(UserProfileFileName);
            return JsonHelper.Deserialize<UserProfile>(content);
        }
        public static bool SaveUserProfile(UserProfile? model = null)
        {
            model ??= Shared.Ins.UserProfile;
            var content = JsonHelper.Serialize(model);
            return WriteFileText(UserProfileFileName, content);
        }
        /// <summary>
        /// OpenOrCreate turns a missing file into an empty one instead of throwing, so a first run
        /// reads an empty string. FileShare.ReadWrite lets another handle write the file while it
        /// is being read.
        /// </summary>
        private static string ReadFileText(string fileFullName)
        {
            var directory = Path.GetDirectoryName(fileFullName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using (var fs = new FileStream(fileFullName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var reader = new StreamReader(fs))
                {
                    return reader.ReadToEnd();
                }
            }
        }
        private static bool WriteFileText(string fileFullName, string content)
        {
            var directory = Path.GetDirectoryName(fileFullName);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // FileMode.Create truncates an existing file, so the new content fully replaces the
            // old. The method returns true after the write; I/O errors propagate to the caller
            // instead of producing false.
            using (var fs = new FileStream(fileFullName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (var writer = new StreamWriter(fs))
                {
                    writer.Write(content);
                }
            }
            return true;
        }
    }
}
