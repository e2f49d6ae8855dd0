/*
 * Data shapes for a request priority message. It holds a date and a branch, and lookup lists of
 * id, code and name entries for priorities, stations, request groups and first requests. It also
 * holds detail rows whose numeric ids match those entries' Id values.
 */
using System;
using System.Collections.Generic;

namespace Storm.Tray.Domain
{
    public class RequestPrioritySocketModel
    {
        public DateTime NotificationDate { get; set; }
        public RequestPrioritySocketDisplay<int> Branch { get; set; }
        public List<RequestPrioritySocketDisplay<int>> Priorities { get; set; }
        public List<RequestPrioritySocketDisplay<int>> Stations { get; set; }
        public List<RequestPrioritySocketDisplay<int>> RequestGroup { get; set; }
        /// <summary>
        /// Keyed by long, like RequestGroupId and FirstRequestId in the detail rows, while the
        /// other lookups use int.
        /// </summary>
        public List<RequestPrioritySocketDisplay<long>> FirstRequestByGroups { get; set; }
        public List<RequestPrioritySocketDetail> Details { get; set; }
    }

    public class RequestPrioritySocketDetail
    {
        public int FromUserId { get; set; }
        public int FromStationId { get; set; }
        public int StationId { get; set; }
        public int PriorityId { get; set; }
        public int TotalRequests { get; set; }
        public long RequestGroupId { get; set; }
        public long FirstRequestId { get; set; }
    }

    /// <summary>
    /// The struct constraint keeps Id a value type; this file uses int and long.
    /// </summary>
    public class RequestPrioritySocketDisplay<TKey>
        where TKey : struct
    {
        public TKey Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Leaves Id at its default and Code and Name null.
        /// </summary>
        public RequestPrioritySocketDisplay() { }

        public RequestPrioritySocketDisplay(TKey id, string code, string name): this()
        {
            Id = id;
            Code = code;
            Name = name;
        }
    }
}
