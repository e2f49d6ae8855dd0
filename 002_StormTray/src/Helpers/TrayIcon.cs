/*
 * The four tray states that SystemTray.UpdateTrayIcon maps to icons.
 */
namespace Storm.Tray.Helpers
{
    public enum TrayIcon
    {
        Starting,
        Running,
        NotificationUnRead,
        NotificationRead,
    }
}
