namespace Storm.Domain.Models
{
    /// <summary>One application setting kept on the server.</summary>
    public class Setting
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>Criteria of a settings search; an empty one finds all settings.</summary>
    public class SettingSearch
    {
    }
}
