// Replacement of the portal's comment input sets (webservice.svc/Comments/...) for this project's runs
// and tests: lists an item's comments from data/tables/Comments.xml, stores a posted comment there and
// deletes one. Posting and deleting need a signed-in user: UserPersonId and UserPassKey (or the Basic
// authorization of the two) are the Id and token the portal's Login gave; a user deletes only a comment
// of their own.
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;

namespace Pelvedor.Servers
{
    internal sealed class CommentsApi : IApi
    {
        const string Prefix = "/webservice.svc/Comments/";
        const string Table = "Comments";

        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", Prefix + "List", List);
            router.Map("POST", Prefix + "Post", Post);
        }

        /// <summary>
        /// The comments of the item (query ItemId), newest first. With a MessageId that comment of
        /// the item is deleted first: 401 without a signed-in user, 404 when the item has no such
        /// comment, 403 when it is another user's.
        /// </summary>
        void List(Exchange exchange)
        {
            var query = exchange.Query;
            string item = query["ItemId"];
            if (string.IsNullOrEmpty(item))
            {
                exchange.Text(400, "Missing ItemId");
                return;
            }
            lock (server.Sync)
            {
                var table = server.LoadTable(Table);
                string message = query["MessageId"];
                if (!string.IsNullOrEmpty(message))
                {
                    Guid? user = SignedIn(exchange, query);
                    if (user == null)
                    {
                        exchange.Text(401, "Not signed in");
                        return;
                    }
                    Guid id;
                    var row = Guid.TryParse(message, out id)
                        ? table.Rows.Cast<DataRow>().FirstOrDefault(r => (Guid)r["Id"] == id && Convert.ToString(r["ItemId"]) == item)
                        : null;
                    if (row == null)
                    {
                        exchange.Text(404, "No comment " + message);
                        return;
                    }
                    if (!string.Equals(Convert.ToString(row["UserId"]), user.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        exchange.Text(403, "Not your comment");
                        return;
                    }
                    row.Delete();
                    server.SaveTable(Table, table);
                }
                // Each comment as a list shows it: its author's name (Name) over its message (Description).
                var answer = table.Clone();
                answer.Columns.Add("Name", typeof(string));
                answer.Columns.Add("Description", typeof(string));
                var users = server.LoadTable("Users");
                foreach (var row in table.Rows.Cast<DataRow>()
                    .Where(r => Convert.ToString(r["ItemId"]) == item)
                    .OrderByDescending(r => r["Modified"] is DateTime ? (DateTime)r["Modified"] : DateTime.MinValue))
                {
                    answer.ImportRow(row);
                    var shown = answer.Rows[answer.Rows.Count - 1];
                    var author = users?.Rows.Cast<DataRow>().FirstOrDefault(u => string.Equals(Convert.ToString(u["Id"]), Convert.ToString(row["UserId"]), StringComparison.OrdinalIgnoreCase));
                    shown["Name"] = author != null ? Convert.ToString(author["Name"]) : "";
                    shown["Description"] = row["Message"];
                }
                var data = new DataSet("NewDataSet");
                data.Tables.Add(answer);
                exchange.Xml(200, data);
            }
        }

        /// <summary>
        /// Stores the posted comment (form: Message, UserPersonId, UserPassKey; query or form: ItemId)
        /// as the signed-in user's and answers it: 401 without a signed-in user, 400 without a message.
        /// </summary>
        void Post(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            string item = exchange.Query["ItemId"] ?? form["ItemId"];
            Guid? user = SignedIn(exchange, form);
            if (user == null)
            {
                exchange.Text(401, "Not signed in");
                return;
            }
            string message = form["Message"];
            if (string.IsNullOrWhiteSpace(item) || string.IsNullOrWhiteSpace(message))
            {
                exchange.Text(400, "Missing ItemId or Message");
                return;
            }
            lock (server.Sync)
            {
                var table = server.LoadTable(Table);
                var row = table.NewRow();
                row["Id"] = Guid.NewGuid();
                row["ItemId"] = item;
                row["UserId"] = user.ToString();
                row["Message"] = message.Trim();
                row["Modified"] = DateTime.UtcNow;
                table.Rows.Add(row);
                server.SaveTable(Table, table);
                var answer = table.Clone();
                answer.ImportRow(row);
                var data = new DataSet("NewDataSet");
                data.Tables.Add(answer);
                exchange.Xml(200, data);
            }
        }

        /// <summary>
        /// The user whose token is the pass key, when that user is the person id: from the Basic
        /// authorization (person id:pass key) when the call has one, else UserPersonId and UserPassKey;
        /// else null.
        /// </summary>
        Guid? SignedIn(Exchange exchange, NameValueCollection values)
        {
            string personId = values["UserPersonId"], passKey = values["UserPassKey"];
            string authorization = exchange.Header("Authorization");
            if (authorization != null && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                string[] credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(new[] { ':' }, 2);
                personId = credentials[0];
                passKey = credentials.Length > 1 ? credentials[1] : null;
            }
            Guid? user = server.Portal?.UserOf(passKey);
            Guid person;
            return user != null && Guid.TryParse(personId, out person) && person == user ? user : null;
        }
    }
}
