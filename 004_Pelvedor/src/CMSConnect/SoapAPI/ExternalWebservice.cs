using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Pelvedor.CMSConnect.SoapAPI
{
    /// <summary>
    /// Calls to outside web services on behalf of the app (MailChimp's list members, API 3.0).
    /// </summary>
    internal class ExternalWebservice
    {
        /// <summary>
        /// Adds the address to the MailChimp list as a subscribed member.
        /// </summary>
        internal WebserviceResult AddUserToMailChimpList(string apiKey, string listId, string emailAddress)
        {
            return SetMailChimpMemberStatus(apiKey, listId, emailAddress, "subscribed");
        }

        /// <summary>
        /// Marks the address as unsubscribed in the MailChimp list.
        /// </summary>
        internal WebserviceResult RemoveUserFromMailChimpList(string apiKey, string listId, string emailAddress)
        {
            return SetMailChimpMemberStatus(apiKey, listId, emailAddress, "unsubscribed");
        }

        /// <summary>
        /// PUT lists/{listId}/members/{md5 of the lowercase address} on the data center the API key
        /// names after its dash; answers 200 when done.
        /// </summary>
        WebserviceResult SetMailChimpMemberStatus(string apiKey, string listId, string emailAddress, string status)
        {
            var dash = apiKey.LastIndexOf('-');
            var dataCenter = dash < 0 ? "us1" : apiKey.Substring(dash + 1);
            var url = string.Format(LaunchHelper.MailChimpUrl + "/lists/{1}/members/{2}",
                dataCenter, Uri.EscapeDataString(listId), MemberHash(emailAddress));
            var body = new JObject
            {
                ["email_address"] = emailAddress,
                ["status_if_new"] = status,
                ["status"] = status,
            }.ToString();
            return Send(url, "PUT", "anystring:" + apiKey, body);
        }

        static string MemberHash(string emailAddress)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(emailAddress.ToLowerInvariant()));
                var text = new StringBuilder();
                foreach (var b in hash)
                    text.Append(b.ToString("x2"));
                return text.ToString();
            }
        }

        static WebserviceResult Send(string url, string method, string basicCredentials, string body)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = method;
                request.ContentType = "application/json";
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(basicCredentials));
                var data = Encoding.UTF8.GetBytes(body);
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
                using (var response = (HttpWebResponse)request.GetResponse())
                    return Read(response);
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                using (var response = (HttpWebResponse)ex.Response)
                    return Read(response);
            }
            catch (Exception ex) when (ex is WebException || ex is IOException)
            {
                return new NetworkingExceptionResult { Exception = ex };
            }
        }

        static WebserviceResult Read(HttpWebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream()))
                return new WebserviceResult { ResultCode = (int)response.StatusCode, Content = reader.ReadToEnd() };
        }
    }
}
