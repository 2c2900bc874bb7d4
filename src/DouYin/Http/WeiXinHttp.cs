using System;
using System.Configuration;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Sunny.UI.Demo.DouYin.Http
{
    /// <summary>
    /// The pages' HTTP client. Every request goes to the origin of the WeiXinServer setting in
    /// place of its URL's own scheme and host, keeping the path and query.
    /// </summary>
    public static class WeiXinHttp
    {
        public static string Server = ConfigurationManager.AppSettings["WeiXinServer"];
        private static readonly HttpClient Client = new HttpClient();

        /// <param name="isAjax">sends the request as the page's own script would</param>
        /// <param name="isJson">asks for a JSON answer</param>
        public static Task<string> GetAsync(string url, bool isAjax, bool isJson)
        {
            return SendAsync(new HttpRequestMessage(HttpMethod.Get, ToServer(url)), isAjax, isJson);
        }

        public static Task<string> PostAsync(string url, string json, bool isAjax, bool isJson)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, ToServer(url));
            request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            return SendAsync(request, isAjax, isJson);
        }

        private static async Task<string> SendAsync(HttpRequestMessage request, bool isAjax, bool isJson)
        {
            if (isAjax)
            {
                request.Headers.Add("X-Requested-With", "XMLHttpRequest");
            }
            if (isJson)
            {
                request.Headers.Accept.ParseAdd("application/json");
            }
            using (HttpResponseMessage response = await Client.SendAsync(request))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }

        private static string ToServer(string url)
        {
            return WeiXinHttp.Server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }
    }
}
