// Replacement of MailChimp's list members API (3.0) for this project's runs and tests: the lists
// and their API keys in data/mailchimp/lists.xml; a member's status set with PUT is kept there.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Pelvedor.Servers
{
    internal sealed class MailChimp : IApi
    {
        static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        readonly object gate = new object();
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("PUT", "/3.0/lists/", Member);
            router.Map("GET", "/3.0/lists/", Member);
        }

        string ListsFile
        {
            get { return Path.Combine(server.DataFolder, "mailchimp", "lists.xml"); }
        }

        /// <summary>
        /// lists/{list}/members/{md5 of the lowercase address}: GET shows the member, PUT sets its
        /// email_address and status (subscribed, unsubscribed, ...). The list's API key must come as
        /// the password of Basic authentication; the hash must be the address's.
        /// </summary>
        void Member(Exchange exchange)
        {
            var parts = exchange.Rest.Split('/');
            if (parts.Length != 3 || parts[1] != "members")
            {
                Problem(exchange, 404, "Resource Not Found", "The requested resource could not be found.");
                return;
            }
            lock (gate)
            {
                var document = XDocument.Load(ListsFile);
                var list = document.Root.Elements("list").FirstOrDefault(l => (string)l.Attribute("id") == Uri.UnescapeDataString(parts[0]));
                if (list == null)
                {
                    Problem(exchange, 404, "Resource Not Found", "The requested resource could not be found.");
                    return;
                }
                if (ApiKey(exchange) != (string)list.Attribute("apikey"))
                {
                    Problem(exchange, 401, "API Key Invalid", "Your API key may be invalid, or you've attempted to access the wrong datacenter.");
                    return;
                }
                var hash = parts[2].ToLowerInvariant();
                var member = list.Elements("member").FirstOrDefault(m => Hash((string)m.Attribute("email")) == hash);
                if (exchange.Method == "GET")
                {
                    if (member == null)
                        Problem(exchange, 404, "Resource Not Found", "The requested resource could not be found.");
                    else
                        Json(exchange, 200, member);
                    return;
                }
                var body = exchange.BodyText;
                var email = Field(body, "email_address");
                var status = Field(body, "status") ?? Field(body, "status_if_new");
                if (email == null || !EmailPattern.IsMatch(email))
                {
                    Problem(exchange, 400, "Invalid Resource", "Please provide a valid email address.");
                    return;
                }
                if (Hash(email) != hash)
                {
                    Problem(exchange, 400, "Invalid Resource", "The resource submitted could not be validated: the subscriber hash does not match the email address.");
                    return;
                }
                if (status != "subscribed" && status != "unsubscribed" && status != "cleaned" && status != "pending")
                {
                    Problem(exchange, 400, "Invalid Resource", "The resource submitted could not be validated: status.");
                    return;
                }
                if (member == null)
                {
                    member = new XElement("member", new XAttribute("email", email));
                    list.Add(member);
                }
                member.SetAttributeValue("status", status);
                document.Save(ListsFile);
                Json(exchange, 200, member);
            }
        }

        static string ApiKey(Exchange exchange)
        {
            var header = exchange.Header("Authorization");
            if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;
            try
            {
                var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                var colon = credentials.IndexOf(':');
                return colon < 0 ? null : credentials.Substring(colon + 1);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        static string Field(string json, string name)
        {
            var match = Regex.Match(json ?? "", "\"" + name + "\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"");
            return match.Success ? Regex.Unescape(match.Groups[1].Value) : null;
        }

        static string Hash(string email)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes((email ?? "").ToLowerInvariant())).Select(b => b.ToString("x2")));
        }

        static void Json(Exchange exchange, int status, XElement member)
        {
            var email = (string)member.Attribute("email");
            exchange.Bytes(status, "application/json", Encoding.UTF8.GetBytes("{\"id\":\"" + Hash(email) + "\",\"email_address\":\"" + Escape(email)
                + "\",\"status\":\"" + Escape((string)member.Attribute("status")) + "\"}"));
        }

        static void Problem(Exchange exchange, int status, string title, string detail)
        {
            exchange.Bytes(status, "application/problem+json", Encoding.UTF8.GetBytes("{\"title\":\"" + Escape(title) + "\",\"status\":" + status
                + ",\"detail\":\"" + Escape(detail) + "\"}"));
        }

        static string Escape(string text)
        {
            return (text ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
