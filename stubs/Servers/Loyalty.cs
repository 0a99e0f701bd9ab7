// Replacement of the portal's loyalty card calls for this project's runs and tests: registration
// with a confirmation code (the code is "sent" by storing it in data/loyalty/mail), customer cards
// with points, stamps and coupons, reward campaigns with a cost and a stock, staff point changes
// and the export of the registered users. Cards, campaigns, coupons, history and pending
// registrations live in data/loyalty/Loyalty.xml; confirmed users join data/tables/Users.xml, so
// they sign in through the portal's Login.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Pelvedor.Servers
{
    internal sealed class Loyalty : IApi
    {
        const string Prefix = "/webservice.svc/";
        const int MinimumPasswordLength = 6;

        static readonly Regex EmailFormat = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        static readonly Regex CardFormat = new Regex(@"^CRD-(\d+)$");

        readonly Random random = new Random();
        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("POST", Prefix + "RegisterUser", RegisterUser);
            router.Map("POST", Prefix + "ConfirmRegisterNewUser", Confirm);
            router.Map("POST", Prefix + "RequestConfirmationCode", RequestCode);
            router.Map("GET", Prefix + "CustomerCard", Card);
            router.Map("GET", Prefix + "InternalRewards", Campaigns);
            router.Map("GET", Prefix + "LoyaltyStore", Store);
            router.Map("POST", Prefix + "RedeemReward", Redeem);
            router.Map("POST", Prefix + "UpdatePoints", UpdatePoints);
            router.Map("GET", Prefix + "InternalCCAccountHistory", History);
            router.Map("GET", Prefix + "InternalCCRegisteredUsers", RegisteredUsers);
            router.Map("GET", Prefix + "ExportRegisteredUsers", Export);
        }

        /// <summary>
        /// A new registration: e-mail, full name, password and phone are checked, a pending
        /// registration is kept with a new confirmation code, and the code is mailed.
        /// </summary>
        void RegisterUser(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            string email = (form["Email"] ?? "").Trim();
            string name = (form["FullName"] ?? "").Trim();
            string password = form["Password"] ?? "";
            string phone = (form["Phone"] ?? "").Trim();
            string accountType = string.IsNullOrEmpty(form["AccountType"]) ? "CUSTOMER" : form["AccountType"].ToUpperInvariant();
            if (!EmailFormat.IsMatch(email))
            {
                exchange.Text(400, "Invalid e-mail address");
                return;
            }
            if (name.Length == 0)
            {
                exchange.Text(400, "Missing name");
                return;
            }
            if (password.Length < MinimumPasswordLength)
            {
                exchange.Text(400, "The password needs at least " + MinimumPasswordLength + " characters");
                return;
            }
            lock (server.Sync)
            {
                if (FindUser(server.LoadTable("Users"), email) != null)
                {
                    exchange.Text(400, "This e-mail address is already registered");
                    return;
                }
                var data = Load();
                var registrations = data.Tables["Registrations"];
                var pending = Find(registrations, "Email", email);
                if (pending == null)
                {
                    pending = registrations.NewRow();
                    registrations.Rows.Add(pending);
                }
                pending["Email"] = email;
                pending["Name"] = name;
                pending["Password"] = password;
                pending["Phone"] = phone;
                pending["AccountType"] = accountType;
                pending["Code"] = NewCode();
                Save(data);
                Mail(email, (string)pending["Code"]);
            }
            exchange.Text(200, "Registered");
        }

        /// <summary>
        /// The pending registration of the e-mail is confirmed with its code: the user is added
        /// with a new customer card. A wrong code is a 400 (a new code can be asked for).
        /// </summary>
        void Confirm(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            string email = (form["Email"] ?? "").Trim();
            string code = (form["Code"] ?? "").Trim();
            lock (server.Sync)
            {
                var data = Load();
                var pending = Find(data.Tables["Registrations"], "Email", email);
                if (pending == null)
                {
                    exchange.Text(404, "No registration for " + email);
                    return;
                }
                if (!string.Equals((string)pending["Code"], code, StringComparison.Ordinal))
                {
                    exchange.Text(400, "The confirmation code is not right");
                    return;
                }
                var users = server.LoadTable("Users");
                var user = users.NewRow();
                var id = Guid.NewGuid();
                user["Id"] = id;
                user["UserName"] = email;
                user["Email"] = email;
                user["Name"] = pending["Name"];
                user["Password"] = pending["Password"];
                user["Level"] = 1;
                user["Blocked"] = false;
                users.Rows.Add(user);
                server.SaveTable("Users", users);

                var cards = data.Tables["Cards"];
                var card = cards.NewRow();
                card["CardId"] = NewCardId(cards);
                card["UserId"] = id.ToString();
                card["Email"] = email;
                card["Name"] = pending["Name"];
                card["Points"] = "0";
                card["Stamps"] = "0";
                card["Level"] = pending["AccountType"];
                cards.Rows.Add(card);
                pending.Delete();
                Save(data);
                exchange.Text(200, (string)card["CardId"]);
            }
        }

        /// <summary>
        /// A new confirmation code for a pending registration, mailed again.
        /// </summary>
        void RequestCode(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            string email = (form["Email"] ?? "").Trim();
            lock (server.Sync)
            {
                var data = Load();
                var pending = Find(data.Tables["Registrations"], "Email", email);
                if (pending == null)
                {
                    exchange.Text(404, "No registration for " + email);
                    return;
                }
                pending["Code"] = NewCode();
                Save(data);
                Mail(email, (string)pending["Code"]);
            }
            exchange.Text(200, "Sent");
        }

        /// <summary>
        /// The card of a scanned code ("CRD-" and digits) with its owner's name, points, stamps and
        /// coupons; a code of another form is a 400, an unknown card a 404.
        /// </summary>
        void Card(Exchange exchange)
        {
            string code = (exchange.Query["code"] ?? "").Trim();
            string email = (exchange.Query["email"] ?? "").Trim();
            if (code.Length == 0 && email.Length > 0)
            {
                // A signed-in user's own card is asked for by the user's e-mail address.
                lock (server.Sync)
                {
                    var own = Find(Load().Tables["Cards"], "Email", email);
                    code = own == null ? "" : own["CardId"].ToString();
                }
                if (code.Length == 0)
                {
                    exchange.Text(404, "No card of " + email);
                    return;
                }
            }
            if (!CardFormat.IsMatch(code))
            {
                exchange.Text(400, "Not a card code: " + code);
                return;
            }
            lock (server.Sync)
            {
                var data = Load();
                var card = Find(data.Tables["Cards"], "CardId", code);
                if (card == null)
                {
                    exchange.Text(404, "No card " + code);
                    return;
                }
                var result = new DataSet("Loyalty");
                var cards = data.Tables["Cards"].Clone();
                cards.ImportRow(card);
                result.Tables.Add(cards);
                result.Tables.Add(Select(data.Tables["Coupons"], "CardId", code));
                exchange.Xml(200, result);
            }
        }

        void Campaigns(Exchange exchange)
        {
            lock (server.Sync)
            {
                // The app reads a campaign's ID as a Guid and lists the campaigns of its reward menu
                // (ParentMenu) for customers; its cost also as Variables (the redeem code the app checks).
                var stored = Load().Tables["Campaign"];
                var campaigns = new DataTable("Campaign");
                foreach (DataColumn column in stored.Columns)
                {
                    campaigns.Columns.Add(column.ColumnName, column.ColumnName == "ID" ? typeof(Guid) : column.DataType);
                }
                campaigns.Columns.Add("ParentMenu", typeof(string));
                campaigns.Columns.Add("Variables", typeof(string));
                foreach (DataRow row in stored.Rows)
                {
                    var copy = campaigns.NewRow();
                    foreach (DataColumn column in stored.Columns)
                    {
                        copy[column.ColumnName] = column.ColumnName == "ID" ? (object)new Guid(row["ID"].ToString()) : row[column];
                    }
                    copy["ParentMenu"] = "RewardCampaigns";
                    copy["Variables"] = row["Cost"];
                    campaigns.Rows.Add(copy);
                }
                var result = new DataSet("Loyalty");
                result.Tables.Add(campaigns);
                exchange.Xml(200, result);
            }
        }

        /// <summary>
        /// What a shop's device keeps of the programme (its store): the campaigns (ID as a Guid), the
        /// campaigns' stock at the location (one row a campaign, its redeem count the stock) and one
        /// reward row for each unit in stock there. The location (a Guid) is asked for.
        /// </summary>
        void Store(Exchange exchange)
        {
            Guid location;
            if (!Guid.TryParse(exchange.Query["location"] ?? "", out location))
            {
                exchange.Text(400, "No location");
                return;
            }
            lock (server.Sync)
            {
                var campaigns = new DataTable("Campaign");
                campaigns.Columns.Add("ID", typeof(Guid));
                campaigns.Columns.Add("Name", typeof(string));
                campaigns.Columns.Add("Cost", typeof(int));
                campaigns.Columns.Add("AvailableCount", typeof(int));
                var stock = new DataTable("AvailableStockItemsForCampaigns");
                stock.Columns.Add("RelatedCampaignId", typeof(Guid));
                stock.Columns.Add("RelatedLocationId", typeof(Guid));
                stock.Columns.Add("RedeemCount", typeof(int));
                var rewards = new DataTable("CampaignRewardsForLocation");
                rewards.Columns.Add("RelatedCampaignId", typeof(Guid));
                rewards.Columns.Add("RelatedLocationId", typeof(Guid));
                foreach (DataRow row in Load().Tables["Campaign"].Rows)
                {
                    var id = new Guid(row["ID"].ToString());
                    int units = Number(row["Stock"]);
                    campaigns.Rows.Add(id, row["Name"], Number(row["Cost"]), 0);
                    stock.Rows.Add(id, location, units);
                    for (int i = 0; i < units; i++)
                    {
                        rewards.Rows.Add(id, location);
                    }
                }
                var result = new DataSet("Loyalty");
                result.Tables.Add(campaigns);
                result.Tables.Add(stock);
                result.Tables.Add(rewards);
                exchange.Xml(200, result);
            }
        }

        /// <summary>
        /// A customer redeems a campaign: only with enough points and while the campaign has
        /// stock. The cost is deducted, the stock counted down and a coupon with its code made.
        /// </summary>
        void Redeem(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            lock (server.Sync)
            {
                var data = Load();
                var card = Find(data.Tables["Cards"], "CardId", form["CardId"]);
                var campaign = Find(data.Tables["Campaign"], "ID", form["CampaignId"]);
                if (card == null || campaign == null)
                {
                    exchange.Text(404, "No such card or campaign");
                    return;
                }
                int points = Number(card["Points"]);
                int cost = Number(campaign["Cost"]);
                int stock = Number(campaign["Stock"]);
                if (stock <= 0)
                {
                    exchange.Text(400, "This reward is out of stock");
                    return;
                }
                if (points < cost)
                {
                    exchange.Text(400, "Not enough points: " + points + " of " + cost);
                    return;
                }
                card["Points"] = (points - cost).ToString(CultureInfo.InvariantCulture);
                campaign["Stock"] = (stock - 1).ToString(CultureInfo.InvariantCulture);
                var coupon = data.Tables["Coupons"].NewRow();
                coupon["Code"] = "CPN-" + NewCode();
                coupon["CardId"] = card["CardId"];
                coupon["CampaignId"] = campaign["ID"];
                coupon["Name"] = campaign["Name"];
                data.Tables["Coupons"].Rows.Add(coupon);
                AddHistory(data, (string)card["CardId"], -cost, "Redeemed " + campaign["Name"]);
                Save(data);
                exchange.Text(200, (string)coupon["Code"]);
            }
        }

        /// <summary>
        /// Staff add (positive Change) or deduct (negative) points, or set the Level; a deduction
        /// the balance does not cover is refused.
        /// </summary>
        void UpdatePoints(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            int change;
            if (!int.TryParse(form["Change"] ?? "0", NumberStyles.Integer, CultureInfo.InvariantCulture, out change))
            {
                exchange.Text(400, "Bad change: " + form["Change"]);
                return;
            }
            lock (server.Sync)
            {
                var data = Load();
                var card = Find(data.Tables["Cards"], "CardId", form["CardId"]);
                if (card == null)
                {
                    exchange.Text(404, "No card " + form["CardId"]);
                    return;
                }
                int points = Number(card["Points"]);
                if (points + change < 0)
                {
                    exchange.Text(400, "The balance of " + points + " does not cover " + (-change));
                    return;
                }
                card["Points"] = (points + change).ToString(CultureInfo.InvariantCulture);
                if (!string.IsNullOrEmpty(form["Level"]))
                {
                    card["Level"] = form["Level"].ToUpperInvariant();
                }
                AddHistory(data, (string)card["CardId"], change, form["Reason"] ?? "");
                Save(data);
                exchange.Text(200, (string)card["Points"]);
            }
        }

        void History(Exchange exchange)
        {
            lock (server.Sync)
            {
                var result = new DataSet("Loyalty");
                result.Tables.Add(Select(Load().Tables["History"], "CardId", exchange.Query["CardId"]));
                exchange.Xml(200, result);
            }
        }

        /// <summary>
        /// The cards' customers, highest account value (points) first, without passwords.
        /// </summary>
        void RegisteredUsers(Exchange exchange)
        {
            lock (server.Sync)
            {
                var result = new DataSet("Loyalty");
                result.Tables.Add(SortedCards(Load()));
                exchange.Xml(200, result);
            }
        }

        void Export(Exchange exchange)
        {
            var csv = new StringBuilder("Email;Name;CardId;Points;Stamps;Level\n");
            lock (server.Sync)
            {
                foreach (DataRow row in SortedCards(Load()).Rows)
                {
                    csv.Append(string.Join(";", Csv(row["Email"]), Csv(row["Name"]), Csv(row["CardId"]), Csv(row["Points"]), Csv(row["Stamps"]), Csv(row["Level"]))).Append('\n');
                }
            }
            exchange.Bytes(200, "text/csv; charset=utf-8", Encoding.UTF8.GetBytes(csv.ToString()));
        }

        static DataTable SortedCards(DataSet data)
        {
            var view = new DataView(data.Tables["Cards"]);
            var sorted = data.Tables["Cards"].Clone();
            sorted.TableName = "InternalCCRegisteredUsers";
            var rows = new System.Collections.Generic.List<DataRow>();
            foreach (DataRowView row in view)
            {
                rows.Add(row.Row);
            }
            rows.Sort((a, b) => Number(b["Points"]).CompareTo(Number(a["Points"])));
            // The app reads a customer's value as AccountValue and opens a customer by its ShopId.
            sorted.Columns.Add("AccountValue", typeof(string));
            sorted.Columns.Add("ShopId", typeof(string));
            foreach (var row in rows)
            {
                sorted.ImportRow(row);
                var added = sorted.Rows[sorted.Rows.Count - 1];
                added["AccountValue"] = added["Points"];
                added["ShopId"] = added["UserId"];
            }
            return sorted;
        }

        static string Csv(object value)
        {
            string text = value == null || value == DBNull.Value ? "" : value.ToString();
            return text.IndexOfAny(new[] { ';', '"', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        static void AddHistory(DataSet data, string cardId, int change, string reason)
        {
            var history = data.Tables["History"];
            var row = history.NewRow();
            row["CardId"] = cardId;
            row["Change"] = change.ToString(CultureInfo.InvariantCulture);
            row["Reason"] = reason;
            row["Date"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            history.Rows.Add(row);
        }

        static DataTable Select(DataTable table, string column, string value)
        {
            var result = table.Clone();
            foreach (DataRow row in table.Rows)
            {
                if (value == null || string.Equals(row[column] as string, value, StringComparison.OrdinalIgnoreCase))
                {
                    result.ImportRow(row);
                }
            }
            return result;
        }

        static DataRow Find(DataTable table, string column, string value)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState != DataRowState.Deleted && string.Equals(row[column] as string, value, StringComparison.OrdinalIgnoreCase))
                {
                    return row;
                }
            }
            return null;
        }

        static DataRow FindUser(DataTable users, string email)
        {
            if (users == null)
            {
                return null;
            }
            foreach (DataRow row in users.Rows)
            {
                if (string.Equals(row["Email"] as string, email, StringComparison.OrdinalIgnoreCase))
                {
                    return row;
                }
            }
            return null;
        }

        static int Number(object value)
        {
            int number;
            return int.TryParse(value as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        string NewCode()
        {
            lock (random)
            {
                return random.Next(0, 1000000).ToString("D6", CultureInfo.InvariantCulture);
            }
        }

        static string NewCardId(DataTable cards)
        {
            int highest = 1000;
            foreach (DataRow row in cards.Rows)
            {
                var match = CardFormat.Match(row["CardId"] as string ?? "");
                if (match.Success)
                {
                    highest = Math.Max(highest, int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture));
                }
            }
            return "CRD-" + (highest + 1).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Stores the mail of the code as data/loyalty/mail/{email}.txt (the last one wins).
        /// </summary>
        void Mail(string email, string code)
        {
            string folder = Path.Combine(server.DataFolder, "loyalty", "mail");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, Regex.Replace(email.ToLowerInvariant(), @"[^a-z0-9@._-]", "_") + ".txt"), "Your confirmation code: " + code + "\n");
        }

        string DataFile
        {
            get { return Path.Combine(server.DataFolder, "loyalty", "Loyalty.xml"); }
        }

        static readonly string[][] Tables =
        {
            new[] { "Cards", "CardId", "UserId", "Email", "Name", "Points", "Stamps", "Level" },
            new[] { "Campaign", "ID", "Name", "Cost", "Stock" },
            new[] { "Coupons", "Code", "CardId", "CampaignId", "Name" },
            new[] { "History", "CardId", "Change", "Reason", "Date" },
            new[] { "Registrations", "Email", "Name", "Password", "Phone", "AccountType", "Code" },
        };

        /// <summary>
        /// The loyalty tables (all columns text), empty ones where the file has none.
        /// </summary>
        DataSet Load()
        {
            var data = new DataSet("Loyalty");
            foreach (var table in Tables)
            {
                var created = data.Tables.Add(table[0]);
                for (int i = 1; i < table.Length; i++)
                {
                    created.Columns.Add(table[i], typeof(string));
                }
            }
            if (File.Exists(DataFile))
            {
                data.ReadXml(DataFile, XmlReadMode.IgnoreSchema);
            }
            return data;
        }

        void Save(DataSet data)
        {
            data.AcceptChanges();
            Directory.CreateDirectory(Path.GetDirectoryName(DataFile));
            data.WriteXml(DataFile, XmlWriteMode.IgnoreSchema);
        }
    }
}
