/*
 * Checks the data the tray works from. TrayHelper writes the app setting, user profile and user
 * setting that LocalStorage loads back, and a socket listening to a branch topic receives
 * roomUpdate messages sent for it. The socket test waits for each join before sending, with a
 * 15-second limit on every wait.
 */
using Newtonsoft.Json.Linq;
using Quobject.EngineIoClientDotNet.Client.Transports;
using Quobject.SocketIoClientDotNet.Client;
using Storm.Base.BaseModules;
using Storm.Component.Tray;
using Storm.Domain.Models;
using Storm.Tray.Domain;
using Storm.Tray.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using Xunit;

namespace Storm.UI.Tests
{
    public class TrayTests
    {
        [Fact]
        public void TrayHelper_WritesWhatTheTrayLoads()
        {
            // ValidateUserProfile takes no user setting argument, so the branch and station ids
            // asserted below come from this ShareAPI value.
            ShareAPI.Instance.UserSetting = new UserSetting { BranchIds = new List<int> { 7 }, StationIds = new List<int> { 1, 2 } };

            TrayHelper.ValidateAppSetting("Stub", "http://127.0.0.1:1", "http://127.0.0.1:2");
            TrayHelper.ValidateUserProfile(9, "សុខ សុភា", "admin", 1, "BRD", "ប្រីដេរៀ", 7, "PP", "ភ្នំពេញ");

            var app = LocalStorage.LoadAppSetting();
            Assert.Equal(("Stub", "http://127.0.0.1:1", "http://127.0.0.1:2"), (app.ServerLinkName, app.SocketUrl, app.CCSocketUrl));
            var profile = LocalStorage.LoadUserProfile();
            // The user name passed in, admin, is read back as Email.
            Assert.Equal((9, "សុខ សុភា", "admin", 1, "BRD", "ប្រីដេរៀ", 7, "PP", "ភ្នំពេញ"),
                         (profile.Id, profile.FullName, profile.Email, profile.CompanyId, profile.CompanyCode, profile.Company, profile.BranchId, profile.BranchCode, profile.Branch));
            var setting = LocalStorage.LoadUserSetting();
            Assert.Equal(new[] { 7 }, setting.BranchIds);
            Assert.Equal(new[] { 1, 2 }, setting.StationIds);
        }

        [Fact]
        public void RoomUpdate_ReachesListenTopicOnTheBranchTopic()
        {
            var topic = SocketTopic.CCPriority(3);
            // The tray's own options (App.InitSocket).
            var options = new IO.Options { Upgrade = false, Transports = ImmutableList.Create(WebSocket.NAME, Polling.NAME) };
            // One socket listens as the tray does; the other only sends updates.
            var tray = IO.Socket(Ui.StubUrl, options);
            var server = IO.Socket(Ui.StubUrl, options);
            var joined = new ManualResetEventSlim();
            var received = new ManualResetEventSlim();
            RequestPrioritySocketModel model = null;
            // Only a join to this topic counts, so other rooms do not release the wait.
            tray.On("roomJoined", room => { if (room.ToString() == topic) joined.Set(); });

            tray.ListenTopic<RequestPrioritySocketModel>(topic, x => { model = x; received.Set(); });
            // Waiting for the join first means the tray is in the room when the update is sent.
            Assert.True(joined.Wait(TimeSpan.FromSeconds(15)));
            // The payload is shaped like RequestPrioritySocketModel, so branch 3 and its four
            // requests can be read back from the model.
            server.Emit("roomUpdate", topic, JObject.FromObject(new
            {
                Branch = new { Id = 3, Name = "ភ្នំពេញ" },
                Details = new[] { new { StationId = 2, PriorityId = 1, TotalRequests = 4 } },
            }));

            Assert.True(received.Wait(TimeSpan.FromSeconds(15)));
            Assert.Equal(3, model.Branch.Id);
            Assert.Equal(4, model.Details[0].TotalRequests);

            // A new socket, as a new start of the tray makes, gets the updates of a topic listened to before.
            var again = IO.Socket(Ui.StubUrl, options);
            var joinedAgain = new ManualResetEventSlim();
            var receivedAgain = new ManualResetEventSlim();
            again.On("roomJoined", room => { if (room.ToString() == topic) joinedAgain.Set(); });
            again.ListenTopic<RequestPrioritySocketModel>(topic, x => receivedAgain.Set());
            Assert.True(joinedAgain.Wait(TimeSpan.FromSeconds(15)));
            // A payload with only the branch is enough to reach the handler.
            server.Emit("roomUpdate", topic, JObject.FromObject(new { Branch = new { Id = 3 } }));
            Assert.True(receivedAgain.Wait(TimeSpan.FromSeconds(15)));
            again.Close();
            tray.Close();
            server.Close();
        }
    }
}
