/*
 * Sends JSON requests for one model type to the server's API, whose base link
 * LocalVariable.GetLinksToServer must fill in first. Each TLogic subclass gets one lazily made
 * instance. Send adds the signed-in token, turns the reply into T, and turns an HTTP error reply
 * into an exception with the server's message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Storm.Base.BaseModules;
using Storm.Base.Helpers;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Storm.Base.Logics
{
    /// <summary>JSON calls to the server's API for one model, carrying the signed-in user's token.</summary>
    public abstract class TBaseAPILogic<TModel, TKey, TLogic> where TLogic : TBaseAPILogic<TModel, TKey, TLogic>, new()
    {
        private static TLogic instance;

        /// <summary>
        /// Made on first use; each closed TLogic type has its own static field.
        /// </summary>
        public static TLogic Instance => instance ?? (instance = new TLogic());

        /// <summary>The API path of the model, such as "users" for User.</summary>
        protected virtual string Resource => typeof(TModel).Name.ToLowerInvariant() + "s";

        /// <summary>
        /// For App and id 5 this GETs "apps/5".
        /// </summary>
        public TModel Find(TKey id) => Send<TModel>("GET", $"{Resource}/{id}", null);

        /// <summary>A refused call throws the server's message, with the HTTP status as its inner exception.</summary>
        protected T Send<T>(string method, string path, object body)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                var token = ShareAPI.Instance.AuthorizedUser?.Token;
                if (!string.IsNullOrEmpty(token))
                {
                    // With no signed-in user the request goes out with no Authorization header.
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                }
                var url = $"{LocalVariable.ApiUrl}/{path}";
                try
                {
                    // Any method other than GET sends the body as JSON, so a null body is sent as
                    // the text null.
                    var json = method == "GET" ? client.DownloadString(url) : client.UploadString(url, method, JsonConvert.SerializeObject(body));
                    return JsonConvert.DeserializeObject<T>(json);
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse response)
                {
                    using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        var message = (string)JObject.Parse(reader.ReadToEnd())["Message"];
                        // The error body must parse as a JSON object. Its Message, else the
                        // WebException text, is thrown, and the status name, such as NotFound,
                        // sits in the inner exception.
                        throw new Exception(message ?? ex.Message, new Exception(response.StatusCode.ToString()));
                    }
                }
            }
        }
    }
}
