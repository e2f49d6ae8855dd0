/*
 * Custom patterns GetPrettyDate uses for timestamps a day or more old.
 */
namespace Storm.Tray.Helpers
{
    public class Formats
    {
        public const string ShortDate = "dd/MM/yyyy";
        public const string FullShortDateTime = "dd/MM/yyyy HH:mm:ss";
    }
}
