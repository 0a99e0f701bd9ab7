// Replacement of the product's portal backend (webservice.svc) for this project's runs and tests:
// serves the tables of data/tables as DataSet XML (filtered and paged), stores what is posted,
// serves data/images and signs users in against data/tables/Users.xml.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Pelvedor.Servers
{
    internal sealed class Portal : IApi
    {
        const string Prefix = "/webservice.svc/";

        readonly Dictionary<string, Guid> tokens = new Dictionary<string, Guid>();
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            server.Portal = this;
            router.Map("GET", Prefix, Get);
            router.Map("POST", Prefix, Post);
        }

        /// <summary>
        /// The Id of the user that signed in with the token, or null.
        /// </summary>
        internal Guid? UserOf(string token)
        {
            lock (tokens)
            {
                Guid id;
                return token != null && tokens.TryGetValue(token, out id) ? id : (Guid?)null;
            }
        }

        internal void Get(Exchange exchange)
        {
            string name = exchange.Rest;
            if (string.Equals(name, "ImageDownload", StringComparison.OrdinalIgnoreCase))
            {
                Image(exchange);
                return;
            }
            if (string.Equals(name, "Users", StringComparison.OrdinalIgnoreCase))
            {
                exchange.Text(403, "Users are not served");
                return;
            }
            var table = server.LoadTable(name);
            if (table == null)
            {
                exchange.Text(404, "No table " + name);
                return;
            }

            var query = exchange.Query;
            DateTime since = DateTime.MinValue;
            if (query["since"] != null && !TryParseDate(query["since"], out since))
            {
                exchange.Text(400, "Bad since: " + query["since"]);
                return;
            }
            int page, pageSize;
            if (!exchange.TryPaging(out page, out pageSize))
            {
                return;
            }

            var rows = new List<DataRow>();
            foreach (DataRow row in table.Rows)
            {
                if (Matches(row, query, since))
                {
                    rows.Add(row);
                }
            }
            rows = Exchange.PageOf(rows, page, pageSize);
            var result = table.Clone();
            foreach (var row in rows)
            {
                result.ImportRow(row);
            }
            exchange.Xml(200, Wrap(result));
        }

        static bool Matches(DataRow row, System.Collections.Specialized.NameValueCollection query, DateTime since)
        {
            var table = row.Table;
            if (since != DateTime.MinValue && table.Columns.Contains("Modified"))
            {
                var modified = row["Modified"] as DateTime?;
                if (modified == null || ToUniversal(modified.Value) <= since)
                {
                    return false;
                }
            }
            foreach (string key in query.AllKeys)
            {
                if (key == null || IsPaging(key) || !table.Columns.Contains(key))
                {
                    continue;
                }
                string value = Text(row[key]);
                bool any = false;
                foreach (string wanted in query.GetValues(key))
                {
                    any |= string.Equals(value, wanted, StringComparison.OrdinalIgnoreCase);
                }
                if (!any)
                {
                    return false;
                }
            }
            return true;
        }

        static bool IsPaging(string key)
        {
            return string.Equals(key, "since", StringComparison.OrdinalIgnoreCase)
                || string.Equals(key, "page", StringComparison.OrdinalIgnoreCase)
                || string.Equals(key, "pageSize", StringComparison.OrdinalIgnoreCase);
        }

        void Post(Exchange exchange)
        {
            string name = exchange.Rest;
            if (!Server.IsPlainName(name))
            {
                exchange.Text(404, "Not found");
                return;
            }
            if (string.Equals(name, "Login", StringComparison.OrdinalIgnoreCase))
            {
                Login(exchange);
                return;
            }
            string type = exchange.ContentType.ToLowerInvariant();
            if ((type.StartsWith("text/xml") || type.StartsWith("application/xml")) && Merge(exchange, name))
            {
                return;
            }
            server.AppendPost(name, exchange.ContentType, exchange.BodyText);
            exchange.Text(200, "OK");
        }

        /// <summary>
        /// Merges the rows of a posted DataSet into data/tables/{name}.xml by Id: a posted row
        /// sets the values it holds on the row with its Id, else it is added (a new Guid Id when
        /// it has none; Modified is now unless posted). False when
        /// there is no such table or the body is no DataSet XML.
        /// </summary>
        bool Merge(Exchange exchange, string name)
        {
            lock (server.Sync)
            {
                var table = server.LoadTable(name);
                if (table == null)
                {
                    return false;
                }
                var posted = new DataSet();
                try
                {
                    posted.ReadXml(new MemoryStream(exchange.Body));
                }
                catch (Exception)
                {
                    return false;
                }
                DataTable source = posted.Tables.Contains(table.TableName) ? posted.Tables[table.TableName]
                    : posted.Tables.Count == 1 ? posted.Tables[0] : null;
                if (source == null)
                {
                    return false;
                }

                var id = table.Columns["Id"];
                var updated = table.Clone();
                foreach (DataRow incoming in source.Rows)
                {
                    DataRow target = null;
                    if (id != null && source.Columns.Contains("Id"))
                    {
                        object key = Convert(incoming["Id"], id);
                        foreach (DataRow row in table.Rows)
                        {
                            if (key != DBNull.Value && key.Equals(row[id]))
                            {
                                target = row;
                            }
                        }
                    }
                    bool added = target == null;
                    if (added)
                    {
                        target = table.NewRow();
                    }
                    foreach (DataColumn column in source.Columns)
                    {
                        if (table.Columns.Contains(column.ColumnName) && incoming[column] != DBNull.Value)
                        {
                            var into = table.Columns[column.ColumnName];
                            target[into] = Convert(incoming[column], into);
                        }
                    }
                    if (id != null && id.DataType == typeof(Guid) && target[id] == DBNull.Value)
                    {
                        target[id] = Guid.NewGuid();
                    }
                    var modified = table.Columns["Modified"];
                    if (modified != null && modified.DataType == typeof(DateTime) && !source.Columns.Contains("Modified"))
                    {
                        target[modified] = DateTime.UtcNow;
                    }
                    if (added)
                    {
                        table.Rows.Add(target);
                    }
                    updated.ImportRow(target);
                }
                server.SaveTable(name, table);
                if (updated.Columns.Contains("Password"))
                {
                    updated.Columns.Remove("Password");
                }
                exchange.Xml(200, Wrap(updated));
                return true;
            }
        }

        void Login(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            string user = form["user"];
            string password = form["password"];
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
            {
                exchange.Text(400, "Missing user or password");
                return;
            }
            var users = server.LoadTable("Users");
            DataRow found = null;
            if (users != null)
            {
                foreach (DataRow row in users.Rows)
                {
                    if (string.Equals(Text(row["Email"]), user, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(Text(row["UserName"]), user, StringComparison.OrdinalIgnoreCase))
                    {
                        found = row;
                    }
                }
            }
            if (found == null || Text(found["Password"]) != password)
            {
                exchange.Text(401, "Failed");
                return;
            }
            if (found["Blocked"] is bool && (bool)found["Blocked"])
            {
                exchange.Text(403, "Blocked");
                return;
            }

            string token = Guid.NewGuid().ToString("N");
            lock (tokens)
            {
                tokens[token] = (Guid)found["Id"];
            }
            var signedIn = new DataTable("User");
            foreach (DataColumn column in users.Columns)
            {
                if (column.ColumnName != "Password")
                {
                    signedIn.Columns.Add(column.ColumnName, column.DataType);
                }
            }
            signedIn.Columns.Add("Token", typeof(string));
            var answer = signedIn.NewRow();
            foreach (DataColumn column in signedIn.Columns)
            {
                answer[column] = column.ColumnName == "Token" ? token : found[column.ColumnName];
            }
            signedIn.Rows.Add(answer);
            exchange.Xml(200, Wrap(signedIn));
        }

        void Image(Exchange exchange)
        {
            Guid id;
            string path = Guid.TryParse(exchange.Query["id"], out id) ? server.FindFile("images", id.ToString(), ".png", ".jpg") : null;
            if (path == null)
            {
                exchange.Text(404, "No image " + exchange.Query["id"]);
                return;
            }
            byte[] content;
            lock (server.Sync)
            {
                content = File.ReadAllBytes(path);
            }
            exchange.Bytes(200, StaticFiles.ContentType(path), content);
        }

        static DataSet Wrap(DataTable table)
        {
            var data = new DataSet("NewDataSet");
            data.Tables.Add(table);
            return data;
        }

        static string Text(object value)
        {
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The posted value as a value of the column's type; an empty text is no value.
        /// </summary>
        static object Convert(object value, DataColumn column)
        {
            var type = column.DataType;
            if (value == null || value == DBNull.Value)
            {
                return DBNull.Value;
            }
            if (type.IsInstanceOfType(value))
            {
                return value is DateTime ? ToColumn((DateTime)value, column) : value;
            }
            string text = Text(value);
            if (text.Length == 0)
            {
                return DBNull.Value;
            }
            if (type == typeof(Guid))
            {
                return new Guid(text);
            }
            if (type == typeof(DateTime))
            {
                return ToColumn(XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind), column);
            }
            if (type == typeof(bool))
            {
                return XmlConvert.ToBoolean(text.ToLowerInvariant());
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static DateTime ToColumn(DateTime value, DataColumn column)
        {
            return column.DateTimeMode == DataSetDateTime.Utc ? ToUniversal(value) : value;
        }

        static DateTime ToUniversal(DateTime value)
        {
            return value.Kind == DateTimeKind.Utc ? value : value.ToUniversalTime();
        }

        static bool TryParseDate(string text, out DateTime value)
        {
            const DateTimeStyles styles = DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal;
            // A '+' of the offset arrives as a space when the client did not escape it.
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, styles, out value)
                || DateTime.TryParse(text.Replace(' ', '+'), CultureInfo.InvariantCulture, styles, out value);
        }
    }
}
