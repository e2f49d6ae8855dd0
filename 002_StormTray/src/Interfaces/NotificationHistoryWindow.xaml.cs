/*
 * Full-height side panel docked to the right edge of the work area, holding a newest-first list of
 * notification elements. Items and pnlNotification.Children are kept in the same order. Showing
 * slides the background panel in from off-screen right by animating its margin, and losing focus
 * slides it back out and collapses the window. Each add or remove restacks the children with
 * animated top margins, toggles the close-all bar and sets the tray icon from read state.
 * Finishing the slide-in marks every item as read.
 */
using Storm.Tray.Components;
using Storm.Tray.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Storm.Tray.Interfaces
{
    public partial class NotificationHistoryWindow
    {
        /// <summary>
        /// Rebuilt as a new list on each access, keeping only NotificationItem elements in
        /// newest-first order.
        /// </summary>
        private List<NotificationItem> Notifications => Items.Where(x => x is NotificationItem).Select(x => x as NotificationItem).ToList();
        /// <summary>
        /// Mirrors pnlNotification.Children: inserts at index 0 and removals always happen to both
        /// lists together.
        /// </summary>
        private readonly List<UIElement> Items = new List<UIElement>();
        public NotificationHistoryWindow()
        {
            InitializeComponent();
            InitEvent();
        }
        #region Method
        public bool IsShowing => this.Visibility == Visibility.Visible;
        private void InitEvent()
        {
            lblTitle.Text = Properties.Resources.NotificationHistory;
            lblCloseAll.Text = Properties.Resources.CloseAll;
            // The window spans the work area's full height and sits flush with its right edge,
            // while the background starts one window width further right. With a work area 1920
            // wide and a Width of 400, Left is 1520 and the background margin is (400,0,-400,0).
            var width = SystemParameters.WorkArea.Width;
            var height = SystemParameters.WorkArea.Height;
            this.Height = height;
            this.Left = width - this.Width;
            pnlBackground.SetValue(MarginProperty, MarginBackgroundToRight());
            this.Top = 0;
            // Loaded fires on the first Show, which starts the slide-in and sets the close-all
            // bar.
            this.Loaded += NotificationHistoryWindow_Loaded;
            this.Deactivated += NotificationHistoryWindow_Deactivated;
            lblCloseAll.MouseLeftButtonDown += LblCloseAll_MouseLeftButtonDown;
        }
        private void NotificationHistoryWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ShowAnimation();
            ShowOrHideCloseAll();
        }
        public void AddItem(UIElement item)
        {
            // Inserting at index 0 in both lists puts the newest item on top and keeps the lists
            // aligned.
            Items.Insert(0, item);
            // Opacity is set to 0 before the element joins the panel, so it doesn't flash at full
            // opacity before the fade-in starts.
            item.SetValue(OpacityProperty, 0.0);
            pnlNotification.Children.Insert(0, item);
            ShowOrHideCloseAll();
            var opacity = new DoubleAnimation()
            {
                From = 0.0,
                To = 1.0,
                Duration = ComponentConsts.AnimationDuration
            };
            item.BeginAnimation(OpacityProperty, opacity);
            // Only NotificationItem elements remove themselves on close; any other UIElement stays
            // until RemoveNotification is called for it.
            if (item is NotificationItem noti)
            {
                noti.CloseCompleted += (s, e) =>
                {
                    this.RemoveNotification(item);
                };
            }
            // Restacks all children, refreshes every item's relative time, then sets the tray icon
            // for the new counts.
            CalculateChildPosition();
            RefreshTimeAllItem();
            RefreshTrayIcon();
        }
        public void ShowAnimation()
        {
            // Already visible means already shown, so Show and the slide are not repeated; after
            // CloseAnimation completes, Visibility is Collapsed and this runs again.
            if (this.Visibility == Visibility.Visible) return;
            Show();
            Activate();
            var startAnimation = new ThicknessAnimation()
            {
                From = (Thickness)pnlBackground.GetValue(MarginProperty),
                To = new Thickness(0),
                Duration = ComponentConsts.AnimationDuration
            };
            // Finishing the slide-in marks all current notifications as read, which switches the
            // tray icon to the read state.
            startAnimation.Completed += this.AnimationShow_Completed;
            pnlBackground.BeginAnimation(MarginProperty, startAnimation);
            RefreshTimeAllItem();
        }
        public void CloseAnimation()
        {
            // Starts from the current margin, so a slide-in that is still running reverses from
            // wherever it has reached.
            var startAnimation = new ThicknessAnimation()
            {
                From = (Thickness)pnlBackground.GetValue(MarginProperty),
                To = MarginBackgroundToRight(),
                Duration = ComponentConsts.AnimationDuration
            };
            startAnimation.Completed += (s, e) =>
            {
                // Collapsed only after the slide-out ends, so IsShowing stays true while the panel
                // is moving away.
                this.Visibility = Visibility.Collapsed;
            };
            pnlBackground.BeginAnimation(MarginProperty, startAnimation);
        }
        /// <summary>
        /// Each child's top margin is the sum of the heights plus spacing of the children above it.
        /// Heights 80 and 60 with spacing 5 give tops 0 and 85, and a third child would start at
        /// 150.
        /// </summary>
        private void CalculateChildPosition(bool animate = true)
        {
            double startTop = 0;
            foreach (UIElement child in pnlNotification.Children)
            {
                var marginNew = new Thickness(0, startTop, 0, 0);
                startTop += ComponentHelper.GetHeight(child) + ComponentConsts.ChildSpacing;
                if (animate)
                {
                    var marginAnimation = new ThicknessAnimation()
                    {
                        From = (Thickness)child.GetValue(MarginProperty),
                        To = marginNew,
                        Duration = ComponentConsts.AnimationDuration
                    };
                    child.BeginAnimation(NotificationItem.MarginProperty, marginAnimation);
                }
                else
                {
                    child.SetValue(NotificationItem.MarginProperty, marginNew);
                }
            }
        }
        /// <summary>
        /// Restacking closes the gap left by the removed element, then the close-all bar and tray
        /// icon follow the new count.
        /// </summary>
        public void RemoveNotification(UIElement notification)
        {
            Items.Remove(notification);
            pnlNotification.Children.Remove(notification);
            CalculateChildPosition();
            ShowOrHideCloseAll();
            RefreshTrayIcon();
        }
        /// <summary>
        /// Ids with no matching notification are ignored; an empty array only refreshes the tray
        /// icon.
        /// </summary>
        public void SetReadNotification(params Guid[] notificationIds)
        {
            foreach (var item in this.Notifications)
            {
                if (notificationIds.Contains(item.Id))
                {
                    item.Read = true;
                }
            }
            RefreshTrayIcon();
        }
        private void RefreshTimeAllItem()
        {
            foreach (UIElement item in Items)
            {
                if (item is NotificationItem notif)
                {
                    notif.RefreshTime();
                }
            }
        }
        /// <summary>
        /// Acts only on transitions. The first item makes the bar visible and grows its height from
        /// 0 to CloseAllHeight. Removing the last item shrinks it from its current height to 0 and
        /// then collapses it. Otherwise nothing changes.
        /// </summary>
        private void ShowOrHideCloseAll()
        {
            bool haveItem = Items.Count > 0;
            DoubleAnimation heightAnimation = null;
            if (haveItem && lblCloseAll.Visibility != Visibility.Visible)
            {
                // Height is zeroed before the bar becomes visible, so it does not appear at full
                // size before the grow animation starts.
                lblCloseAll.SetValue(HeightProperty, 0.0);
                lblCloseAll.Visibility = Visibility.Visible;
                heightAnimation = new DoubleAnimation()
                {
                    From = 0,
                    To = ComponentConsts.CloseAllHeight,
                    Duration = ComponentConsts.AnimationDuration
                };
            }
            else if (!haveItem && lblCloseAll.Visibility == Visibility.Visible)
            {
                heightAnimation = new DoubleAnimation()
                {
                    From = (double)lblCloseAll.GetValue(HeightProperty),
                    To = 0,
                    Duration = ComponentConsts.AnimationDuration
                };
                heightAnimation.Completed += (s, e) =>
                {
                    lblCloseAll.Visibility = Visibility.Collapsed;
                };
            }
            if (heightAnimation != null)
            {
                lblCloseAll.BeginAnimation(HeightProperty, heightAnimation);
            }
        }
        /// <summary>
        /// Three icon states: Running with no NotificationItem present, NotificationUnRead when any
        /// is unread, NotificationRead otherwise. Other UIElements do not count.
        /// </summary>
        private void RefreshTrayIcon()
        {
            if (this.Notifications.Count == 0)
            {
                SystemTray.Ins.UpdateTrayIcon(TrayIcon.Running);
            }
            else if (this.Notifications.Count(x => !x.Read) > 0)
            {
                SystemTray.Ins.UpdateTrayIcon(TrayIcon.NotificationUnRead);
            }
            else
            {
                SystemTray.Ins.UpdateTrayIcon(TrayIcon.NotificationRead);
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Shifts the background one window width to the right, with left +Width and right -Width,
        /// so it sits outside the visible window; a Width of 400 gives (400,0,-400,0).
        /// </summary>
        private Thickness MarginBackgroundToRight() => new Thickness(this.Width, 0, -this.Width, 0);

        private void AnimationShow_Completed(object? sender, EventArgs e)
        {
            SetReadNotification(Notifications.Select(x => x.Id).ToArray());
        }
        private void NotificationHistoryWindow_Deactivated(object? sender, EventArgs e)
        {
            // Clicking outside the window slides the panel away, unless it is already hidden.
            if (this.Visibility == Visibility.Visible)
            {
                this.CloseAnimation();
            }
        }
        private void LblCloseAll_MouseLeftButtonDown(object? sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Notifications is a fresh copy, so removals triggered by each item's CloseCompleted
            // do not disturb this loop.
            foreach (var item in this.Notifications)
            {
                item.Close(false);
            }
        }

        #endregion
    }
}
