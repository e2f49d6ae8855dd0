/*
 * Windows versions by major number, with Unknown as zero.
 */
namespace Storm.Tray.Domain
{
    public enum OSVersion
    {
        Window7 = 7,
        Window10 = 10,
        Window11 = 11,
        Unknown = 0,
    }
}
