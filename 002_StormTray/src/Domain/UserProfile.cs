/*
 * A user's id, name and email, plus the user's company and branch, each given as an id, a code and
 * a name.
 */
namespace Storm.Tray.Domain
{
    public class UserProfile
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public int CompanyId { get; set; }
        public string CompanyCode { get; set; }
        public string Company { get; set; }
        public int BranchId { get; set; }
        public string BranchCode { get; set; }
        public string Branch { get; set; }
    }
}
