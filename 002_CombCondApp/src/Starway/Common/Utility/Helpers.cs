using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Starway.Common.MetaData;

namespace Starway.Common.Utility
{
    /// <summary>
    /// Reads the settings file and the local base-data file that ship beside the program.
    /// </summary>
    public static class SwBaseDataHelper
    {
        public static SwBaseCfg LoadSwBaseCfg()
        {
            return Load<SwBaseCfg>("SwBaseCfg.json");
        }

        public static BaseData GetLocalBaseDataNew()
        {
            return Load<BaseData>("BaseData.json");
        }

        static T Load<T>(string name)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Encoding.UTF8));
        }
    }

    public static class ApiHttpRequest
    {
        /// <summary>
        /// GETs the url and returns the body, or "" when the request fails or times out.
        /// </summary>
        public static string HttpRequestUrl(string url, int timeout)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = timeout;
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch
            {
                return "";
            }
        }
    }

    public static class JsonHelper
    {
        /// <summary>
        /// The first value of that name at any depth of the JSON, or null.
        /// </summary>
        public static string DeserializeToSpecificField(string json, string field)
        {
            try
            {
                return JToken.Parse(json).SelectTokens("$.." + field).FirstOrDefault()?.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The reply body as T, or null when it is empty or not such JSON.
        /// </summary>
        public static T DeserializeAppData<T>(string json) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch
            {
                return null;
            }
        }
    }
}
