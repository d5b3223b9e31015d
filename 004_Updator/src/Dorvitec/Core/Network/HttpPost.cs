/*
 * Sends a blocking url-encoded form POST with optional cookies and referer, and reads the whole
 * response as text.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Dorvitec.Core.Network
{
    public static class HttpPost
    {
        /// <summary>
        /// Posts the items as a url-encoded form and returns the response text.
        /// </summary>
        public static string PostForm(string url, List<FormItemModel> items, CookieContainer cookies = null,
            string referer = null, Encoding encoding = null, int timeout = 100000)
        {
            encoding = encoding ?? Encoding.UTF8;
            // Each key and value is URL-encoded and the pairs are joined with '&'. Keys a="1" and
            // b="x y" give "a=1&b=x+y", which is then turned into bytes with the chosen encoding.
            var body = encoding.GetBytes(string.Join("&", items.Select(o =>
                WebUtility.UrlEncode(o.Key) + "=" + WebUtility.UrlEncode(o.Value))));
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // The timeout is in milliseconds, so the default is 100 seconds.
            request.Timeout = timeout;
            request.CookieContainer = cookies;
            request.Referer = referer;
            // ContentLength must be set before the request stream is opened.
            request.ContentLength = body.Length;
            using (var stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), encoding))
                return reader.ReadToEnd();
        }
    }
}
