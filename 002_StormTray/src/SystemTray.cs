/*
 * Owns one tray icon and two notification windows. Ins creates the instance lazily, and Start
 * builds whichever of NotifyIcon, NotificationWindow and HistoryWindow is still null, so the
 * public methods call Start first. PushNotification shows an item as a toast unless the history
 * window is showing, and adds a copy without a timer to the history window in every case.
 * UpdateTray writes the tooltip through NotifyIcon's private members. A left click on the icon
 * clears the toasts and opens the history window.
 */
using Storm.Tray.Components;
using Storm.Tray.Domain;
using Storm.Tray.Helpers;
using Storm.Tray.Interfaces;
using Storm.Tray.Properties;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;

namespace Storm.Tray
{
    public class SystemTray
    {
        private static SystemTray _ins;

        /// <summary>
        /// Read and incremented only by TestItem_Click to number test items.
        /// </summary>
        private int testedItemCount = 1;
        internal NotifyIcon Notify { get; set; }
        internal NotificationWindow NotificationWindow { get; set; }
        internal NotificationHistoryWindow HistoryWindow { get; set; }

        /// <summary>
        /// Repeat calls do nothing for parts that already exist; returning this lets Ins build and
        /// start in one step.
        /// </summary>
        private SystemTray Start()
        {
            if (Notify == null)
            {
                #region Icon

                // Starts with the icon that UpdateTrayIcon uses for Running, and a context menu
                // whose only entry is Exit.
                Notify = new NotifyIcon
                {
                    Icon = Resources.BrideriaIcon,
                    Visible = true,
                    ContextMenu = new ContextMenu()
                };
                Notify.MouseClick += Notify_MouseClick;

                //ContextMenu items
                var exitItem = new MenuItem
                {
                    Text = Resources.Exit
                };
                exitItem.Click += ExitItem_Click;
                Notify.ContextMenu.MenuItems.Add(exitItem);

                #endregion
            }
            if (NotificationWindow == null)
            {
                NotificationWindow = new NotificationWindow();
            }

            if (HistoryWindow == null)
            {
                HistoryWindow = new NotificationHistoryWindow();
            }

            return this;
        }

        public void UpdateTray(string text, TrayIcon? tray = null)
        {
            Start();

            // A null AppSetting or an empty name leaves the text as passed.
            if(!string.IsNullOrEmpty(Shared.Ins.AppSetting?.ServerLinkName))
            {
                text = $"{text}{Environment.NewLine}{Resources.ServerLink}:{Shared.Ins.AppSetting.ServerLinkName}";
            }

            // The check comes after the server line is appended, so a 100-character text with a
            // long server name can still reach 128 and throw.
            if (text.Length >= 128)
            {
                throw new ArgumentOutOfRangeException("Text limited to 127 characters");
            }
            var t = typeof(NotifyIcon);
            var hidden = BindingFlags.NonPublic | BindingFlags.Instance;
            // Writing the private field skips the public Text setter and its checks, so the
            // 127-character cap above is the only limit applied here.
            t.GetField("text", hidden).SetValue(Notify, text);
            // UpdateIcon runs only when NotifyIcon's private added flag is true, so the new text
            // is pushed to an icon already in the tray.
            if ((bool)t.GetField("added", hidden).GetValue(Notify))
                t.GetMethod("UpdateIcon", hidden).Invoke(Notify, new object[] { true });
            UpdateTrayIcon(tray);
        }

        public void UpdateTrayIcon(TrayIcon? tray)
        {
            // A null tray matches no case and leaves the icon unchanged.
            switch (tray)
            {
                case TrayIcon.Running:
                    Notify.Icon = Resources.BrideriaIcon;
                    break;
                case TrayIcon.Starting:
                    Notify.Icon = Resources.BrideriaIconStarting;
                    break;
                case TrayIcon.NotificationRead:
                    Notify.Icon = Resources.BrideriaIconNotificationRead;
                    break;
                case TrayIcon.NotificationUnRead:
                    Notify.Icon = Resources.BrideriaIconNotificationUnRead;
                    break;
            }
        }

        public void PushNotification(string title, string message, DateTime? notificationTime = null, Icon icon = null)
        {
            // The item gets the default ten-second display time.
            var item = new NotificationItem(title, message, notificationTime);
            PushNotification(item);
        }

        public void PushNotification(NotificationItem item)
        {
            Start();
            // Guid.Empty counts as unassigned; the toast and its history clone then share this Id,
            // which SetReadNotification relies on.
            if (item.Id == Guid.Empty)
            {
                item.Id = Guid.NewGuid();
            }

            // While the history window is showing, no toast appears, but the item is still added
            // to the history below.
            if (HistoryWindow.IsShowing == false)
            {
                //Push notification in noti Windows
                NotificationWindow.Dispatcher.Invoke(() =>
                {
                    NotificationWindow.Show();
                    NotificationWindow.ShowNotification(item);

                    item.CloseCompleted += (s, e) =>
                    {
                        // Only a user close marks the history entry read; a timer close leaves it
                        // unread.
                        if (e.CloseByUserAction)
                        {
                            HistoryWindow.SetReadNotification(new[] { (s as NotificationItem).Id });
                        }
                    };
                });
            }

            //Push notification in history Windows
            HistoryWindow.Dispatcher.Invoke(() =>
            {
                var historyItem = item.Clone();
                // A DisplayDuration of 0 keeps the history copy from starting a fade timer when it
                // loads.
                historyItem.DisplayDuration = 0;
                HistoryWindow.AddItem(historyItem);
            });
        }

        private void Notify_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button opens history; the Exit menu stays on the context menu.
            if (e.Button == MouseButtons.Left)
            {
                Start();
                // Toasts on screen are cleared first so the same items don't show in both windows.
                if (NotificationWindow.Visibility == Visibility.Visible)
                {
                    NotificationWindow.RemoveAllNotification();
                }
                HistoryWindow.ShowAnimation();
            }
        }

        private void ExitItem_Click(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        private void TestItem_Click(object sender, EventArgs e)
        {
            // The counter increments after the title is built, so the first call gives "Test 1"
            // with "This is message 2".
            PushNotification($"Test {testedItemCount++}", $"This is message {testedItemCount}{Environment.NewLine}2nd Line{Environment.NewLine}3rd Line");
        }

        private void TestMultipleItem_Click(object sender, EventArgs e)
        {
            // Pushes three test notifications in a row.
            for (var indx = 0; indx < 3; indx++)
            {
                TestItem_Click(sender, e);
            }
        }

        public static SystemTray Ins
        {
            get
            {
                // The first access creates the instance and runs Start, so the icon and windows
                // exist before any caller uses them.
                if (_ins == null)
                {
                    _ins = new SystemTray();
                    _ins.Start();
                }
                return _ins;
            }
        }
    }
}
