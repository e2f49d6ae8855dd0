/*
 * Cutoff date at or before which GetPrettyDate returns an empty string.
 */
using System;

namespace Storm.Tray.Helpers
{
    public class Consts
    {
        public static DateTime MIN_DATE = new DateTime(1900, 1, 1);
    }
}
