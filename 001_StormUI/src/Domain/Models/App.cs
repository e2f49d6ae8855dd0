namespace Storm.Domain.Models
{
    /// <summary>The application whose version the server publishes.</summary>
    public class App
    {
        public int Id { get; set; }
    }
}
