namespace Storm.Domain.OutfaceModels
{
    /// <summary>The version that the server publishes and where its update can be downloaded.</summary>
    public class Version
    {
        public string AppVersion { get; set; }
        public string Url { get; set; }
    }
}
