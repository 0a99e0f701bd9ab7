// Replacement of the portal's website for this project's runs and tests: its Facebook sign-in part
// (webservice.svc/Website?ApplicationId=..&FBAccessToken=..). Given the token a user signed in with, it
// answers that Facebook user (id and name) from data/facebook/accounts.json; an unknown token is refused.
// A renewal (FBAccessToken empty, FBRenew=1) needs a session of the portal, which a device here has not,
// so it is refused too.
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor.Servers
{
    internal sealed class Website : IApi
    {
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", "/webservice.svc/Website", Get);
        }

        void Get(Exchange exchange)
        {
            var token = exchange.Query["FBAccessToken"];
            if (string.IsNullOrEmpty(token))
            {
                Answer(exchange, 401, new JObject { { "error", exchange.Query["FBRenew"] == "1" ? "No Facebook session to renew" : "FBAccessToken is required" } });
                return;
            }
            JObject account;
            lock (server.Sync)
            {
                var file = Path.Combine(server.DataFolder, "facebook", "accounts.json");
                account = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)).OfType<JObject>().FirstOrDefault(a => (string)a["access_token"] == token) : null;
            }
            if (account == null)
            {
                Answer(exchange, 401, new JObject { { "error", "Invalid Facebook access token" } });
                return;
            }
            Answer(exchange, 200, new JObject { { "id", account["id"] }, { "name", account["name"] } });
        }

        static void Answer(Exchange exchange, int status, JObject value)
        {
            exchange.Bytes(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(value.ToString(Formatting.None)));
        }
    }
}
