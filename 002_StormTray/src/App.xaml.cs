/*
 * Starts the tray app. It shows a starting state, kills other running instances, and loads the
 * stored settings and profile into the Shared singleton. It then either asks the user to log in or
 * opens two Socket.IO connections and subscribes to one priority topic per configured branch. Each
 * priority message is filtered to the user's stations, grouped, turned into localized text and
 * pushed as a tray notification on the UI thread. InitSetting must run first, because the socket
 * setup and the handler read the values it loads.
 */
using System.Collections.Immutable;
using Quobject.EngineIoClientDotNet.Client.Transports;
using Quobject.SocketIoClientDotNet.Client;
using Storm.Tray.Domain;
using Storm.Tray.Helpers;
using Storm.Tray.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Storm.Tray
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public void StartUp(object sender, StartupEventArgs e)
        {
            SystemTray.Ins.UpdateTray(Storm.Tray.Properties.Resources.Starting, TrayIcon.Starting);
            ComponentHelper.KillOtherRunningInstance();

            InitSetting();
            // Without a stored profile the app stays in the tray and no sockets are created or
            // subscribed.
            if (Shared.Ins.UserProfile == null)
            {
                SystemTray.Ins.UpdateTray(Storm.Tray.Properties.Resources.MsgPleaseLoginFirst);
                return;
            }

            var statusText = $"{Shared.Ins.UserProfile.FullName}: {Shared.Ins.UserProfile.Company}-{Shared.Ins.UserProfile.Branch}";
            SystemTray.Ins.UpdateTray(statusText, TrayIcon.Running);
            InitSocket();
            ListenSocketTopic();
        }
        private void InitSetting()
        {
            Shared.Ins.AppSetting = LocalStorage.LoadAppSetting();
            Shared.Ins.UserSetting = LocalStorage.LoadUserSetting();
            Shared.Ins.UserProfile = LocalStorage.LoadUserProfile();
        }

        private void InitSocket()
        {
            // Both connections share these options: reconnection is on, and WebSocket is listed
            // before polling.
            var options = new Quobject.SocketIoClientDotNet.Client.IO.Options
            {
                IgnoreServerCertificateValidation = false,
                AutoConnect = true,
                Upgrade = false,
                Reconnection = true,
                Transports = ImmutableList.Create(WebSocket.NAME, Polling.NAME),
            };
            Shared.Ins.Socket = Quobject.SocketIoClientDotNet.Client.IO.Socket(Shared.Ins.AppSetting.SocketUrl, options);
            // Only CCSocket gets topic listeners in this class.
            Shared.Ins.CCSocket = Quobject.SocketIoClientDotNet.Client.IO.Socket(Shared.Ins.AppSetting.CCSocketUrl, options);
        }

        private void ListenSocketTopic()
        {
            // A null or empty branch list means no subscriptions, so no notifications are ever
            // shown.
            if (Shared.Ins.UserSetting?.BranchIds?.Any() == true)
            {
                foreach (var branchId in Shared.Ins.UserSetting.BranchIds)
                {
                    var topic = SocketTopic.CCPriority(branchId);
                    SocketHelper.ListenTopic<RequestPrioritySocketModel>(Shared.Ins.CCSocket, topic, RequestPrioritySocketEvent);
                }
            }
        }

        private void RequestPrioritySocketEvent(RequestPrioritySocketModel model)
        {
            // A message with null or empty Details is ignored.
            if (model?.Details == null || model?.Details?.Count <= 0)
                return;

            try
            {
                // RemoveAll changes the received model's list in place. First it keeps only
                // details for the user's stations, then it drops the user's own requests that
                // target the station they came from.
                model.Details.RemoveAll(x => !Shared.Ins.UserSetting.StationIds.Contains(x.StationId));
                model.Details.RemoveAll(x => x.FromUserId == Shared.Ins.UserProfile.Id && x.FromStationId == x.StationId);

                if (model.Details.Count <= 0)
                    return;

                // Each distinct StationId and RequestGroupId pair yields its own notification.
                var gpStations = model.Details.GroupBy(x => new { x.StationId, x.RequestGroupId });
                foreach (var gpStation in gpStations)
                {
                    var priorityNames = model.Priorities?.Where(p => gpStation.Any(g => g.PriorityId == p.Id))?.OrderBy(x => x.Id)?.ToList() ?? new List<RequestPrioritySocketDisplay<int>>();
                    var rqPriority = string.Empty;
                    // Names are joined as a readable list. With A, B and C this gives "A", then
                    // "A, B", then "A, B" plus the localized And and "C". Two names give "A And
                    // B"; one gives "A".
                    foreach (var priorityName in priorityNames)
                    {
                        if (string.IsNullOrEmpty(rqPriority))
                            rqPriority += priorityName.Name;
                        else if (priorityNames.LastOrDefault() != priorityName)
                            rqPriority += $", {priorityName.Name}";
                        else
                            rqPriority += $" {Storm.Tray.Properties.Resources.And} {priorityName.Name}";
                    }

                    // An unknown station leaves the station name empty and does not fail.
                    var stationName = model.Stations?.FirstOrDefault(x => x.Id == gpStation.Key.StationId)?.Name ?? string.Empty;
                    var message = $"{string.Format(Storm.Tray.Properties.Resources.HaveRequest_, rqPriority)} {string.Format(Storm.Tray.Properties.Resources.For_, stationName)}";

                    // The second line is chosen in order: the request group code if the group is
                    // known, else the single request's code and name when the group totals exactly
                    // 1, else a count such as 3.
                    var rqGroup = model.RequestGroup?.FirstOrDefault(x => x.Id == gpStation.Key.RequestGroupId);
                    if (rqGroup != null)
                    {
                        message += $"{System.Environment.NewLine}{Storm.Tray.Properties.Resources.RequestGroupNumber} {rqGroup.Code}";
                    }
                    else
                    {
                        // The request id is taken from the group's first detail only.
                        var firstRq = model.FirstRequestByGroups?.FirstOrDefault(x => x.Id == gpStation.FirstOrDefault().FirstRequestId);
                        if (gpStation.Sum(x => x.TotalRequests) == 1 && firstRq != null)
                        {
                            message += $"{System.Environment.NewLine}{Storm.Tray.Properties.Resources.RequestNumber} {firstRq.Code} {firstRq.Name}";
                        }
                        else
                        {
                            message += $"{System.Environment.NewLine}{string.Format(Storm.Tray.Properties.Resources.HaveCount_, gpStation.Sum(x => x.TotalRequests))} {Storm.Tray.Properties.Resources.Request}";
                        }
                    }

                    if (!string.IsNullOrEmpty(message))
                    {
                        var title = Storm.Tray.Properties.Resources.Notification;
                        // The branch name is added to the title only when the message's branch
                        // differs from the user's own branch.
                        if (model.Branch?.Id != Shared.Ins.UserProfile?.BranchId && !string.IsNullOrEmpty(model.Branch?.Name))
                            title += $" [{model.Branch.Name}]";

                        // Dispatcher.Invoke runs the tray update on the application's UI thread
                        // and waits until it finishes.
                        Dispatcher.Invoke(() =>
                        {
                            SystemTray.Ins.PushNotification(title, message, model.NotificationDate);
                        });
                    }
                }
            }
            catch (System.Exception ex)
            {
                // An exception stops the remaining groups of this message, which are then not
                // notified.
                LogHelper.LogException(new System.Exception($"=====> Error show notification: {ex.Message}", ex), true);
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // With OnExplicitShutdown, the app keeps running with no open windows until Shutdown
            // is called.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }
    }
}
