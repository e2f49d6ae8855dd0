using Newtonsoft.Json.Linq;
using Storm.Domain.Helpers;
using System.Configuration;
using System.Net;
using System.Text;

namespace Storm.Base.Helpers
{
    /// <summary>The server link in use and the links that its server gave.</summary>
    public static class LocalVariable
    {
        /// <summary>The built-in link config, encrypted like the ones users paste.</summary>
        public static string DefaultLink => ConfigurationManager.AppSettings["DefaultLink"];

        public static bool ProductionMode => bool.TryParse(ConfigurationManager.AppSettings["ProductionMode"], out var on) && on;

        public static string ServerEncryptUrl { get; set; }
        public static string ServerLinkName { get; set; }
        public static string ApiUrl { get; private set; }
        public static string SocketIoUrl { get; private set; }
        public static string CCSocketIO { get; private set; }

        /// <summary>Asks the selected server for its API and socket.io links; throws when it can't be reached.</summary>
        public static void GetLinksToServer()
        {
            var url = Crypto.Decrypt(ServerEncryptUrl, Crypto.Pwd).TrimEnd('/');
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                var links = JObject.Parse(client.DownloadString(url + "/api/links"));
                ApiUrl = (string)links["ApiUrl"];
                SocketIoUrl = (string)links["SocketIoUrl"];
                CCSocketIO = (string)links["CCSocketIoUrl"];
            }
        }
    }
}
