/*
 * A WPF toast control whose Title and Message read and write its two text blocks directly. Once
 * loaded, it starts a dispatcher timer when DisplayDuration is positive. A timer tick, a click on
 * the close image or a Close call all run AnimationClose, which fades opacity from 1 to 0. When
 * the fade ends the control hides itself and raises CloseCompleted, with a CloseEventArgs telling
 * whether a user closed it.
 */
using Storm.Tray.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Storm.Tray.Components
{
    /// <summary>
    /// Interaction logic for NotificationItem.xaml
    /// </summary>
    public partial class NotificationItem : UserControl
    {
        public delegate void CloseCompletedEventHandler(object sender, CloseEventArgs e);

        public DateTime NotificationTime { get; set; } = DateTime.Now;
        /// <summary>
        /// Seconds before the toast fades by itself; 10 closes it after ten seconds, and 0 or less
        /// starts no timer, so the item stays until closed.
        /// </summary>
        public double DisplayDuration { get; set; } = 10;

        public NotificationItem()
        {
            InitializeComponent();
            InitEvent();
        }

        /// <summary>
        /// this() runs first so the text blocks exist before Title and Message write to them; a
        /// null notificationTime becomes the moment of construction.
        /// </summary>
        public NotificationItem(string title, string message, DateTime? notificationTime = null, double displayDuration = 10): this()
        {
            Title = title;
            Message = message;
            NotificationTime = notificationTime ?? DateTime.Now;
            DisplayDuration = displayDuration;
        }

        public Guid Id { get; set; }
        public string Title
        {
            get { return TitleText.Text; }
            set { TitleText.Text = value; }
        }

        public string Message
        {
            get { return MessageText.Text; }
            set { MessageText.Text = value; }
        }

        public bool Read { get; set; }

        public event CloseCompletedEventHandler CloseCompleted;

        /// <summary>
        /// Written just before a fade starts and read when the fade ends, so the value set by the
        /// last close request wins.
        /// </summary>
        private bool CloseByUserAction { get; set; }

        private DispatcherTimer timer;

        private void InitEvent()
        {
            picClose.MouseLeftButtonDown += PicClose_MouseLeftButtonDown;
            Loaded += NotificationItem_Loaded;
        }

        /// <summary>
        /// Only Id, Title, Message and DisplayDuration are copied; the clone's NotificationTime is
        /// its own creation time, and it has no CloseCompleted subscribers.
        /// </summary>
        public NotificationItem Clone()
        {
            return new NotificationItem() { Id = Id, Title = Title, Message = Message, DisplayDuration = DisplayDuration };
        }

        public void RefreshTime()
        {
            // The label text comes from ComponentHelper.GetPrettyDate applied to NotificationTime,
            // and the label stays as set until RefreshTime is called again.
            lblTime.Text = ComponentHelper.GetPrettyDate(NotificationTime, false);
            lblTime.Visibility = Visibility.Visible;
        }

        public void Close(bool userAction = false)
        {
            CloseByUserAction = userAction;
            AnimationClose();
        }

        private void AnimationClose()
        {
            // A close before the display time is up stops the timer, so the fade and
            // CloseCompleted come once.
            timer?.Stop();
            var animation = new DoubleAnimation
            {
                From = 1,
                To = 0,
                Duration = ComponentConsts.AnimationDuration
            };
            animation.Completed += FadeOutAnimation_Completed;
            BeginAnimation(OpacityProperty, animation);
        }

        #region Handlers

        /// <summary>
        /// Every Loaded event makes a fresh timer, so the countdown starts when the control is
        /// loaded, not when it is constructed.
        /// </summary>
        private void NotificationItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (DisplayDuration > 0)
            {
                timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(DisplayDuration);
                timer.Tick += Timer_Tick;
                timer.Start();
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            AnimationClose();
        }

        private void FadeOutAnimation_Completed(object sender, EventArgs e)
        {
            // Hidden keeps the control's layout slot, unlike Collapsed, before subscribers are
            // told the close is done.
            Visibility = Visibility.Hidden;
            CloseCompleted?.Invoke(this, new CloseEventArgs(CloseByUserAction));
        }

        private void PicClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on the close image counts as a user close, which SystemTray uses to mark the
            // history entry read.
            CloseByUserAction = true;
            AnimationClose();
        }
        #endregion
    }

    /// <summary>
    /// Carries the one flag that tells CloseCompleted subscribers whether the close came from a
    /// user or from the timer.
    /// </summary>
    public class CloseEventArgs : EventArgs
    {
        public CloseEventArgs(bool closeByUserAction = false)
        {
            CloseByUserAction = closeByUserAction;
        }

        public bool CloseByUserAction { get; set; }
    }
}
