/*
 * Toast stack anchored at the bottom-right of the work area. New items are appended at the bottom
 * and bottom-aligned in the panel, so the stack grows upward. Items and pnlNotification.Children
 * hold the same elements in arrival order. A close-all bar is placed at the first item's top once
 * two or more items are shown, and the window hides when the last item is removed.
 */
using Storm.Tray.Components;
using Storm.Tray.Helpers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;

namespace Storm.Tray.Interfaces
{
    public partial class NotificationWindow
    {
        /// <summary>
        /// Holds the same elements as pnlNotification.Children, in the order they were added.
        /// </summary>
        List<NotificationItem> Items = new List<NotificationItem>();
        public NotificationWindow()
        {
            InitializeComponent();
            InitEvent();
        }
        #region Method
        private void InitEvent()
        {
            lblCloseAll.Text = Properties.Resources.CloseAll;
            Loaded += NotificationWindow_Loaded;
            lblCloseAll.MouseLeftButtonDown += LblCloseAll_MouseLeftButtonDown;
        }
        /// <summary>
        /// Fixes the size to the item width and 500 plus the close-all panel height, inset by
        /// ScreenMargin from the right and bottom. With a 1920x1040 work area and a close-all
        /// height of 26, Height is 526, Left 1560 and Top 504.
        /// </summary>
        private void NotificationWindow_Loaded(object? sender, RoutedEventArgs e)
        {
            var width = SystemParameters.WorkArea.Width;
            var height = SystemParameters.WorkArea.Height;
            this.Width = ComponentConsts.NotificationItemWidth;
            this.Height = 500 + (double)pnlCloseAll.GetValue(HeightProperty);
            this.Left = width - this.Width - ComponentConsts.ScreenMargin;
            this.Top = height - this.Height - ComponentConsts.ScreenMargin;
        }
        public void ShowNotification(NotificationItem notification)
        {
            Items.Add(notification);
            // The new item starts with a top margin equal to the panel's actual height, just below
            // the visible area, so the restack slides it up into place.
            notification.SetValue(MarginProperty, new Thickness(0, (double)pnlNotification.GetValue(ActualHeightProperty), 0, 0));
            this.pnlNotification.Children.Add(notification);
            CalculateChildPosition();
            // Closing the item removes it here, which restacks the remaining items and hides the
            // window once it is empty.
            notification.CloseCompleted += (s, e) =>
            {
                this.RemoveNotification(notification);
            };
        }
        public void RemoveNotification(NotificationItem notification)
        {
            Items.Remove(notification);
            pnlNotification.Children.Remove(notification);
            CalculateChildPosition();
            ValidateWindow();
        }
        /// <summary>
        /// Close all notifications
        /// </summary>
        public void RemoveAllNotification()
        {
            foreach (var notification in Items)
            {
                notification.Close(false);
            }
        }
        /// <summary>
        /// A first pass totals every child's height plus spacing. The start is set so that the last
        /// child's bottom lands on the panel's bottom edge: for a panel 500 high, heights 100 and
        /// 80 and spacing 5, the total is 190 and the start is 315, giving tops 315 and 420, with
        /// the second child ending at 500.
        /// </summary>
        private void CalculateChildPosition(bool animate = true)
        {
            #region Calculate item height
            double itemHeight = 0;
            foreach (UIElement child in pnlNotification.Children)
            {
                itemHeight += ComponentHelper.GetHeight(child) + ComponentConsts.ChildSpacing;
            }
            #endregion

            #region Show/Hide close all
            var startPosition = ComponentHelper.GetHeight(pnlNotification) - itemHeight + ComponentConsts.ChildSpacing;
            // The first item's top is passed on, and the close-all bar is placed at that value.
            ShowOrHideCloseAll(startPosition);
            #endregion

            #region Calc item position
            foreach (UIElement child in pnlNotification.Children)
            {
                //Calculate margin
                var marginNew = new Thickness(0, startPosition, 0, 0);
                startPosition += ComponentHelper.GetHeight(child) + ComponentConsts.ChildSpacing;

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
            #endregion
        }
        private void ValidateWindow()
        {
            // Hides only once every notification is gone.
            if (Items.Count == 0)
            {
                this.Hide();
            }
        }
        private void ShowOrHideCloseAll(double startTop)
        {
            //Hide close all
            if (Items.Count == 0)
            {
                pnlCloseAll.Visibility = Visibility.Collapsed;
                return;
            }
            var marginOld = (Thickness)pnlCloseAll.GetValue(MarginProperty);
            var offset = 4;
            // When the items overflow the panel, the start goes negative; clamping to 4 keeps the
            // bar on-screen, so -30 becomes 4.
            if (startTop < offset)
            {
                startTop = offset;
            }
            var marginNew = new Thickness(marginOld.Left, startTop, marginOld.Right, marginOld.Bottom);

            // With one item the bar stays hidden, but its margin is still moved without animation,
            // so the animation for a second item starts from near the right place.
            if (Items.Count == 1)
            {
                pnlCloseAll.Visibility = Visibility.Collapsed;
                pnlCloseAll.SetValue(MarginProperty, marginNew);
            }
            else
            {
                // Two or more items show the bar and animate it from its old margin to the new
                // one.
                var closeAllMarginAnimation = new ThicknessAnimation()
                {
                    From = marginOld,
                    To = marginNew,
                    Duration = ComponentConsts.AnimationDuration
                };
                pnlCloseAll.Visibility = Visibility.Visible;
                pnlCloseAll.BeginAnimation(MarginProperty, closeAllMarginAnimation);
            }
        }
        #endregion

        #region Event

        private void LblCloseAll_MouseLeftButtonDown(object? sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            foreach (var notification in Items)
            {
                notification.Close(true);
            }
        }

        #endregion
    }
}
