using System.Net;
using System.Text;

namespace Dorvitec.Core
{
    public class HttpWebRequester
    {
        /// <summary>
        /// The response body of a GET, read as UTF-8.
        /// </summary>
        public string Get(string url)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return client.DownloadString(url);
        }
    }
}
