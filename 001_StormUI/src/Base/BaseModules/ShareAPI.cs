/*
 * One shared instance holds the state of the run: the app version, a session id made once per run,
 * the signed-in session with its company, branch, settings and profile, and a socket. API calls
 * read the token here.
 */
using Quobject.SocketIoClientDotNet.Client;
using Storm.Domain.Models;
using System;
using System.Collections.Generic;

namespace Storm.Base.BaseModules
{
    /// <summary>What the running program shares: its version, the session and who is signed in.</summary>
    public class ShareAPI
    {
        public static ShareAPI Instance { get; } = new ShareAPI();

        public System.Version AppVersion { get; set; }
        public Guid SessionId { get; set; } = Guid.NewGuid();
        public AuthorizeModel AuthorizedUser { get; set; }
        /// <summary>
        /// Null while no one is signed in.
        /// </summary>
        public User User => AuthorizedUser?.User;
        public Branch Branch { get; set; }
        public Company Company { get; set; }
        public List<Setting> Settings { get; set; }
        public UserProfile UserProfile { get; set; }
        public UserSetting UserSetting { get; set; }
        public Socket Socket { get; set; }
    }
}
