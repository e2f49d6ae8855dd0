/*
 * Plain data for a user, the user's profile, and the company and branch signed in to; the classes
 * hold values only and check nothing.
 */
using System.Collections.Generic;

namespace Storm.Domain.Models
{
    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public UserSetting UserSetting { get; set; }
    }

    /// <summary>The branches and stations chosen for a user.</summary>
    public class UserSetting
    {
        /// <summary>
        /// Null until set; TrayHelper copies these lists as they are from ShareAPI.UserSetting into
        /// the tray's setting.
        /// </summary>
        public List<int> BranchIds { get; set; }
        public List<int> StationIds { get; set; }
    }

    public class UserProfile
    {
        public int UserId { get; set; }
        public string FullName { get; set; }
    }

    public class Company
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class Branch
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
