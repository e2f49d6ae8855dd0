/*
 * Process-wide holder for the loaded settings, the user profile, two socket connections and the
 * tray instance, reached through a single lazily created instance.
 */
using Quobject.SocketIoClientDotNet.Client;
using Storm.Tray.Domain;

namespace Storm.Tray.Helpers
{
    public class Shared
    {
        private static Shared _ins;
        public AppSettingModel? AppSetting { get; set; }
        public UserSettingModel? UserSetting { get; set; }
        public UserProfile? UserProfile { get; set; }
        public Socket? Socket { get; set; }
        public Socket? CCSocket { get; set; }
        public SystemTray? Tray { get; set; }
        /// <summary>
        /// Created on first access; every later access returns that same instance.
        /// </summary>
        public static Shared Ins
        {
            get
            {
                if (_ins == null)
                {
                    _ins = new Shared();
                }
                return _ins;
            }
        }
    }
}
