/*
 * Holds two id lists, one of branches and one of stations.
 */
using System.Collections.Generic;

namespace Storm.Tray.Domain
{
    public class UserSettingModel
    {
        public List<int> BranchIds { get; set; }
        public List<int> StationIds { get; set; }
    }
}
