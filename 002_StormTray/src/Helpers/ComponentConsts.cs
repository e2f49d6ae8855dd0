/*
 * Shared layout and animation values for the notification windows: item width, a 250 ms animation
 * length, screen margin, spacing between stacked items and the close-all bar height.
 */
using System;
using System.Windows;

namespace Storm.Tray.Helpers
{
    public class ComponentConsts
    {
        public static double NotificationItemWidth = 350;
        public static Duration AnimationDuration = new Duration(TimeSpan.FromMilliseconds(250));
        public static double ScreenMargin = 10;
        public static double ChildSpacing = 5;
        public static double CloseAllHeight = 26;
    }
}
