// Replacement of the product's messaging server (the chat's conversation controller) for this
// project's runs and tests: a posted message (plain text, at most 750 characters) from user to
// id is kept in data/tables/InternalChatConversation.xml, once for each side of the
// conversation (User is the other side as that side sees it), where the portal serves it; it also tells
// whether a user has messages from others not marked read.
using System;
using System.Data;
using System.Linq;

namespace Pelvedor.Servers
{
    internal sealed class Messaging : IApi
    {
        const string Table = "InternalChatConversation";
        const int MaxLength = 750;

        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("POST", "/webservice.svc/CHATConversationController", Send);
            router.Map("GET", "/webservice.svc/UnreadMessages", Unread);
        }

        /// <summary>
        /// "true" when the user's side of a conversation holds a message another user sent that is not
        /// marked read (a Read column of "true"), else "false"; 400 without a user.
        /// </summary>
        void Unread(Exchange exchange)
        {
            var user = exchange.Query["user"];
            if (string.IsNullOrWhiteSpace(user))
            {
                exchange.Text(400, "Unread messages need a user");
                return;
            }
            bool unread;
            lock (server.Sync)
            {
                var table = server.LoadTable(Table);
                unread = table != null && table.Rows.Cast<DataRow>().Any(r => Equals(r["User"], user) && !Equals(r["Sender"], user)
                    && !(table.Columns.Contains("Read") && Equals(r["Read"], "true")));
            }
            exchange.Text(200, unread ? "true" : "false");
        }

        /// <summary>
        /// id: the user the message is for; user: the user who sends it; the body is its text.
        /// Refused (400) without both users or text, and (413) above 750 characters.
        /// </summary>
        void Send(Exchange exchange)
        {
            string to = exchange.Query["id"], from = exchange.Query["user"], text = exchange.BodyText;
            if (string.IsNullOrWhiteSpace(to) || string.IsNullOrWhiteSpace(from) || string.IsNullOrEmpty(text))
            {
                exchange.Text(400, "A message needs id, user and text");
                return;
            }
            if (text.Length > MaxLength)
            {
                exchange.Text(413, "A message holds at most " + MaxLength + " characters");
                return;
            }
            lock (server.Sync)
            {
                var table = server.LoadTable(Table);
                if (table == null)
                {
                    exchange.Text(404, "No table " + Table);
                    return;
                }
                var now = DateTime.UtcNow;
                var next = table.Rows.Cast<DataRow>().Select(r => r["Identifier"] is DBNull ? 0 : System.Convert.ToInt32(r["Identifier"])).DefaultIfEmpty(0).Max() + 1;
                // The sender's copy names the addressee as the other side, the addressee's the sender.
                foreach (var side in new[] { to, from })
                {
                    var row = table.NewRow();
                    row["Id"] = Guid.NewGuid();
                    row["Identifier"] = next++;
                    row["User"] = side;
                    row["Sender"] = from;
                    row["message"] = text;
                    row["SendDate"] = now;
                    row["Modified"] = now;
                    table.Rows.Add(row);
                }
                server.SaveTable(Table, table);
            }
            exchange.Text(200, "OK");
        }
    }
}
