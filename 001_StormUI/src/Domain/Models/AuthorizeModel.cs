namespace Storm.Domain.Models
{
    /// <summary>A signed-in session: the user, the company and branch signed in to, and the token that
    /// every API call carries. Handed over between programs as JSON.</summary>
    public class AuthorizeModel
    {
        public int UserId { get; set; }
        public User User { get; set; }
        public Company Company { get; set; }
        public Branch Branch { get; set; }
        public string Token { get; set; }
    }
}
