/*
 * Log categories and severity levels, with values spaced by ten.
 */
namespace Storm.Tray.Helpers
{
    public enum LogKey
    {
        Empty = 0,
        System = 10,
        Notification = 20,
    }

    public enum LogType
    {
        Info = 0,
        Warning = 10,
        Error = 20,
    }
}
