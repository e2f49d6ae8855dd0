using System.Collections.Generic;
using System.Linq;

namespace Storm.Base.Helpers
{
    /// <summary>The link config that users paste, once decrypted.</summary>
    public class LinkAppSetting
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }

    /// <summary>A saved server link; its URL stays encrypted.</summary>
    public class ServerLinkSetting
    {
        public string Name { get; set; }
        public string ConnectionEncrypt { get; set; }
    }

    /// <summary>The saved server links, kept in the user settings.</summary>
    public class ServerLinkConfigurationSetting
    {
        public ServerLinkSettingList ServerLinkSettings { get; set; } = new ServerLinkSettingList();
    }

    public class ServerLinkSettingList
    {
        public List<ServerLinkSetting> Items { get; set; } = new List<ServerLinkSetting>();

        /// <summary>The link of that name, or null; setting one replaces the link of that name, else adds it.</summary>
        public ServerLinkSetting this[string name]
        {
            get => Items.FirstOrDefault(x => x.Name == name);
            set
            {
                var index = Items.FindIndex(x => x.Name == name);
                if (index < 0)
                {
                    Items.Add(value);
                }
                else
                {
                    Items[index] = value;
                }
            }
        }
    }

    public enum GeneralProcess
    {
        Add,
        Setting,
        UpdateServerLink,
    }
}
