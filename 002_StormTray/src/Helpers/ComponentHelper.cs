/*
 * Static helpers used by the tray UI and startup, with no state shared between them. The size
 * readers feed the stacking math in both notification windows. The relative-date formatter
 * combines Consts, Formats and localized resource strings. Process cleanup reports failures
 * through LogHelper instead of throwing.
 */
using Storm.Tray.Domain;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;

namespace Storm.Tray.Helpers
{
    public static class ComponentHelper
    {
        /// <summary>
        /// Runs the action on the control's UI thread: called from another thread, Invoke blocks
        /// until the action finishes there; called on the UI thread, it runs inline.
        /// </summary>
        public static void InvokeRequire(this Control control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(new MethodInvoker(() => action()));
            }
            else
            {
                action();
            }
        }
        /// <summary>
        /// Windows 10 and 11 both report version 10.0, so the build number decides: 10.0.22621
        /// gives Window11 and 10.0.19045 gives Window10. Version 6.1 maps to Window7 and anything
        /// else to Unknown.
        /// </summary>
        public static OSVersion OSVersion()
        {
            var version = Environment.OSVersion.Version;
            if (version.Major == 10 && version.Minor == 0)
            {
                if (version.Build >= 22000)
                {
                    return Domain.OSVersion.Window11;
                }
                else
                {
                    return Domain.OSVersion.Window10;
                }
            }
            else if (version.Major == 6 && version.Minor == 1)
            {
                return Domain.OSVersion.Window7;
            }
            else
            {
                return Domain.OSVersion.Unknown;
            }
        }
        /// <summary>
        /// Matches processes by this process's name, skips the current one by Id, and kills each
        /// other one, waiting for it to exit before disposing it. Any exception ends the loop and
        /// is logged, not rethrown.
        /// </summary>
        public static void KillOtherRunningInstance()
        {
            try
            {
                var currentProcess = Process.GetCurrentProcess();
                var allOtherInstance = Process.GetProcessesByName(currentProcess.ProcessName);
                foreach (var item in allOtherInstance)
                {
                    if (item.Id != currentProcess.Id)
                    {
                        item.Kill();
                        item.WaitForExit();
                        item.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
        }
        /// <summary>
        /// Dates at or before Consts.MIN_DATE give an empty string. hours and minutes are
        /// cumulative totals, not components: 1 day 2 h 30 m gives days 1, hours 26 and minutes
        /// 1590.
        /// </summary>
        public static string GetPrettyDate(this DateTime postDate, bool displayTime = false)
        {
            if (postDate <= Consts.MIN_DATE)
            {
                return string.Empty;
            }
            var elapsed = DateTime.Now.Subtract(postDate);
            double days = elapsed.Days;
            double hours = elapsed.Hours + days * 24;
            double minutes = elapsed.Minutes + hours * 60;
            // Up to one whole minute reads as just now, and so does a future date, whose totals
            // are negative; 90 seconds gives minutes 1, so JustNow.
            if (minutes <= 1)
            {
                return Properties.Resources.JustNow;
            }
            // A day or more shows the date itself, with the time as well when displayTime is set.
            if (days >= 1)
            {
                if (displayTime)
                    return postDate.ToString(Formats.FullShortDateTime);
                return postDate.ToString(Formats.ShortDate);
            }
            if (hours >= 1)
            {
                // 2 h 30 m gives hours 2, so the resource pattern is filled with 2 and the Hour
                // word.
                return string.Format(Properties.Resources.XYAgo, hours, Properties.Resources.Hour);
            }
            return string.Format(Properties.Resources.XYAgo, minutes, Properties.Resources.Minute);
        }

        /// <summary>
        /// An unset Height reads NaN in WPF and ActualHeight is 0 before layout, so each is zeroed
        /// when NaN and the larger wins. Height NaN with ActualHeight 80 gives 80; Height 120
        /// before layout gives 120.
        /// </summary>
        public static double GetHeight(UIElement element)
        {
            var actualHeight = ((double?)element.GetValue(FrameworkElement.ActualHeightProperty)) ?? 0;
            if (double.IsNaN(actualHeight)) actualHeight = 0;

            var height = ((double?)element.GetValue(FrameworkElement.HeightProperty)) ?? 0;
            if (double.IsNaN(height)) height = 0;

            return Math.Max(actualHeight, height);
        }
        /// <summary>
        /// Same rule as GetHeight, applied to width.
        /// </summary>
        public static double GetWidth(UIElement element)
        {
            var actualWidth = ((double?)element.GetValue(FrameworkElement.ActualWidthProperty)) ?? 0;
            if (double.IsNaN(actualWidth)) actualWidth = 0;

            var width = ((double?)element.GetValue(FrameworkElement.WidthProperty)) ?? 0;
            if (double.IsNaN(width)) width = 0;

            return Math.Max(actualWidth, width);
        }
    }
}
