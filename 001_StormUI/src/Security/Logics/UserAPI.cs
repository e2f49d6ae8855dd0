/*
 * Adds three requests on top of TBaseAPILogic. Each builds its path by appending to Resource and
 * hands the body to Send, which deserializes the reply into the given type.
 */
using Storm.Base.Logics;
using Storm.Domain.Models;
using System.Collections.Generic;

namespace Storm.Security.Logics
{
    public class UserAPI : TBaseAPILogic<User, int, UserAPI>
    {
        /// <summary>Signs in; a refusal throws the server's message.</summary>
        public AuthorizeModel Login(string userName, string password)
        {
            return Send<AuthorizeModel>("POST", Resource + "/login", new { UserName = userName, Password = password });
        }
    }

    public class UserProfileAPI : TBaseAPILogic<UserProfile, int, UserProfileAPI>
    {
        /// <summary>
        /// Sends no body; the reply is the profile of the current user.
        /// </summary>
        public UserProfile GetCurrentUserProfile() => Send<UserProfile>("GET", Resource + "/current", null);
    }

    public class SettingAPI : TBaseAPILogic<Setting, int, SettingAPI>
    {
        public List<Setting> Search(SettingSearch search) => Send<List<Setting>>("POST", Resource + "/search", search);
    }
}
