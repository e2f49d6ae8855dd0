/*
 * Thin wrapper over Newtonsoft.Json. Deserialization turns any exception into the type's default
 * value, so callers get null for malformed content.
 */
using Newtonsoft.Json;
using Storm.Tray.Domain;

namespace Storm.Tray.Helpers
{
    public class JsonHelper
    {
        public static string Serialize<T>(T model) => JsonConvert.SerializeObject(model);
        public static T Deserialize<T>(string content)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(content);
            }
            catch (System.Exception)
            {
                return default(T);
            }
        }
    }
}
