// Replacement of the portal's account calls (webservice.svc) for this project's runs and tests: a
// forgotten password, a profile update and a password change, checked against and kept in
// data/tables/Users.xml; a signed-in user is known by the token the portal's Login gave.
using System;
using System.Data;
using System.Globalization;

namespace Pelvedor.Servers
{
    internal sealed class Account : IApi
    {
        const string Prefix = "/webservice.svc/";

        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("POST", Prefix + "ForgotPassword", ForgotPassword);
            router.Map("POST", Prefix + "UpdateUserProfile", UpdateUserProfile);
            router.Map("POST", Prefix + "ChangePassword", ChangePassword);
        }

        /// <summary>
        /// email: the user of that address (or user name) is sent a new password: the request is
        /// stored in data/posted/ForgotPassword.log. An unknown address is refused.
        /// </summary>
        void ForgotPassword(Exchange exchange)
        {
            string email = Exchange.ParseForm(exchange.BodyText)["email"];
            if (string.IsNullOrWhiteSpace(email))
            {
                exchange.Text(400, "Missing email");
                return;
            }
            lock (server.Sync)
            {
                var users = server.LoadTable("Users");
                if (Find(users, email) == null)
                {
                    exchange.Text(404, "Unknown user");
                    return;
                }
                server.AppendPost("ForgotPassword", exchange.ContentType, "email=" + email);
            }
            exchange.Text(200, "OK");
        }

        /// <summary>
        /// token, name, email, phone: the signed-in user's name, address and phone number are
        /// changed; the answer is the user as the portal's Login gives it. An address of another
        /// user is refused.
        /// </summary>
        void UpdateUserProfile(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            string email = form["email"];
            if (string.IsNullOrWhiteSpace(form["name"]) || string.IsNullOrWhiteSpace(email))
            {
                exchange.Text(400, "Missing name or email");
                return;
            }
            lock (server.Sync)
            {
                var users = server.LoadTable("Users");
                var user = SignedIn(exchange, users, form["token"]);
                if (user == null)
                {
                    return;
                }
                var owner = Find(users, email);
                if (owner != null && owner != user)
                {
                    exchange.Text(409, "Email in use");
                    return;
                }
                user["Name"] = form["name"];
                user["Email"] = email;
                user["Phone"] = form["phone"] ?? "";
                server.SaveTable("Users", users);

                var answer = users.Clone();
                answer.TableName = "User";
                answer.ImportRow(user);
                answer.Columns.Remove("Password");
                var data = new DataSet("NewDataSet");
                data.Tables.Add(answer);
                exchange.Xml(200, data);
            }
        }

        /// <summary>
        /// token, current, password: the signed-in user's password becomes the new one when the
        /// current one is right.
        /// </summary>
        void ChangePassword(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            if (string.IsNullOrEmpty(form["password"]))
            {
                exchange.Text(400, "Missing password");
                return;
            }
            lock (server.Sync)
            {
                var users = server.LoadTable("Users");
                var user = SignedIn(exchange, users, form["token"]);
                if (user == null)
                {
                    return;
                }
                if (Text(user["Password"]) != form["current"])
                {
                    exchange.Text(403, "Wrong password");
                    return;
                }
                user["Password"] = form["password"];
                server.SaveTable("Users", users);
            }
            exchange.Text(200, "OK");
        }

        /// <summary>
        /// The row of the user that signed in at the portal with the token; else answers 401 and
        /// gives null.
        /// </summary>
        DataRow SignedIn(Exchange exchange, DataTable users, string token)
        {
            Guid? id = server.Portal?.UserOf(token);
            if (id != null && users != null)
            {
                foreach (DataRow row in users.Rows)
                {
                    if (id.Value.Equals(row["Id"]))
                    {
                        return row;
                    }
                }
            }
            exchange.Text(401, "Not signed in");
            return null;
        }

        static DataRow Find(DataTable users, string user)
        {
            if (users == null)
            {
                return null;
            }
            foreach (DataRow row in users.Rows)
            {
                if (string.Equals(Text(row["Email"]), user, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Text(row["UserName"]), user, StringComparison.OrdinalIgnoreCase))
                {
                    return row;
                }
            }
            return null;
        }

        static string Text(object value)
        {
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
