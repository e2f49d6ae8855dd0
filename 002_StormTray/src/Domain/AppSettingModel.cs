/*
 * Application settings: a server link name and two socket URLs.
 */
namespace Storm.Tray.Domain
{
    public class AppSettingModel
    {
        public string ServerLinkName { get; set; }
        public string SocketUrl { get; set; }
        public string CCSocketUrl { get; set; }
    }
}
