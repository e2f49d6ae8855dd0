using System.Collections.Generic;

namespace Storm.Report.Helpers
{
    /// <summary>The folders that reports are looked up in, with their priority.</summary>
    public class ReportHelper
    {
        public enum Priority
        {
            Low,
            Normal,
            High,
        }

        public static ReportHelper Instance { get; } = new ReportHelper();

        private readonly Dictionary<string, Priority> paths = new Dictionary<string, Priority>();

        public void RegisterPath(string path, Priority priority)
        {
            paths[path] = priority;
        }
    }
}
