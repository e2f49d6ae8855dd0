/*
 * Builds per-branch socket topic names; CCPriority(7) gives CC_Request-Priority-7.
 */
namespace Storm.Tray.Helpers
{
    public class SocketTopic
    {
        private const string CCPriorityTopic = "CC_Request-Priority-{0}";
        public static string CCPriority(int branchId) => string.Format(CCPriorityTopic, branchId);
    }
}
