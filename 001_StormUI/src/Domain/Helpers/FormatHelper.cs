/*
 * Keeps one shared culture object for Khmer as used in Cambodia ("km-KH"), built once.
 */
using System.Globalization;

namespace Storm.Domain.Helpers
{
    public static class FormatHelper
    {
        public static readonly CultureInfo Khmer = new CultureInfo("km-KH");
    }
}
