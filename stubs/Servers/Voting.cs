// Replacement of the portal's voting calls for this project's runs and tests: the surveys of a PIN
// with their questions, question types and answer options (each option with the number of votes
// counted for it), and the submission of a survey's answers, which are counted. A survey takes
// answers only within its voting window, and only once from a device unless it allows multiple
// submissions. Surveys, questions, question types, options, votes and submissions live in
// data/voting/Voting.xml.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Pelvedor.Servers
{
    internal sealed class Voting : IApi
    {
        const string Prefix = "/webservice.svc/Voting";

        static readonly string[][] Tables =
        {
            new[] { "Surveys", "Id", "LocalId", "PIN", "Name", "Description", "Image", "IntroductionMessage", "ThankYouMessage", "VisibleFrom", "VisibleTill", "VotingEnabledFrom", "VotingEnabledTill", "AllowMultipleSubmissions" },
            new[] { "Questions", "Id", "LocalId", "Survey", "Name", "Question", "Description" },
            new[] { "QuestionTypes", "Id", "LocalId", "Question", "Name" },
            new[] { "Options", "Id", "LocalId", "Question", "Answer", "Description" },
            new[] { "Votes", "Survey", "Option", "Device", "Time" },
            new[] { "Submissions", "Survey", "Device", "Time" },
        };

        Server server;

        string DataFile
        {
            get { return Path.Combine(server.DataFolder, "voting", "Voting.xml"); }
        }

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("GET", Prefix, Surveys);
            router.Map("POST", Prefix, Submit);
        }

        /// <summary>
        /// The surveys of the PIN (a survey shown only outside its visible window is left out),
        /// each with its questions, their question types and answer options, as one table of
        /// rows that name their Type and their Parent's LocalId. An option holds the question's Id
        /// (Question1) and its number of votes (Votes).
        /// </summary>
        void Surveys(Exchange exchange)
        {
            string pin = exchange.Query["PIN"];
            if (string.IsNullOrEmpty(pin))
            {
                exchange.Text(400, "Missing PIN");
                return;
            }
            DataSet data;
            lock (server.Sync)
            {
                data = Load();
            }
            var result = new DataTable("Voting");
            foreach (var column in new[] { "Id", "Type", "LocalId", "Parent", "Name", "Description", "Image", "IntroductionMessage", "ThankYouMessage",
                "VisibleFrom", "VisibleTill", "VotingEnabledFrom", "VotingEnabledTill", "AllowMultipleSubmissions", "Question", "Question1", "Answer", "Votes" })
            {
                result.Columns.Add(column, column == "Id" ? typeof(Guid) : typeof(string));
            }
            var now = DateTime.UtcNow;
            foreach (DataRow survey in data.Tables["Surveys"].Rows)
            {
                if (Text(survey, "PIN") != pin || !Within(survey, "VisibleFrom", "VisibleTill", now))
                {
                    continue;
                }
                var row = Add(result, survey, "Survey", null);
                foreach (var name in new[] { "Name", "Description", "Image", "IntroductionMessage", "ThankYouMessage", "VisibleFrom", "VisibleTill", "VotingEnabledFrom", "VotingEnabledTill", "AllowMultipleSubmissions" })
                {
                    row[name] = Text(survey, name);
                }
                foreach (var question in Children(data, "Questions", "Survey", survey))
                {
                    var questionRow = Add(result, question, "Question", survey);
                    questionRow["Name"] = Text(question, "Name");
                    questionRow["Question"] = Text(question, "Question");
                    questionRow["Description"] = Text(question, "Description");
                    foreach (var type in Children(data, "QuestionTypes", "Question", question))
                    {
                        Add(result, type, "QuestionType", question)["Name"] = Text(type, "Name");
                    }
                    foreach (var option in Children(data, "Options", "Question", question))
                    {
                        var optionRow = Add(result, option, "AnswerOption", question);
                        optionRow["Answer"] = Text(option, "Answer");
                        optionRow["Description"] = Text(option, "Description");
                        optionRow["Question1"] = Text(question, "Id");
                        optionRow["Votes"] = data.Tables["Votes"].Rows.Cast<DataRow>()
                            .Count(vote => Text(vote, "Option") == Text(option, "Id")).ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            var answer = new DataSet("NewDataSet");
            answer.Tables.Add(result);
            exchange.Xml(200, answer);
        }

        /// <summary>
        /// A survey's answers (form: Survey, its Id; Device; Answer, once for each answer: the
        /// question's Id and the option's answer, joined by '/') are counted as votes. Refused:
        /// an unknown survey or answer (404, 400), a survey outside its voting window (403), a
        /// second submission from the device where the survey does not allow multiple (409).
        /// </summary>
        void Submit(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            string surveyId = form["Survey"] ?? "";
            string device = form["Device"] ?? "";
            var answers = form.GetValues("Answer") ?? new string[0];
            if (device.Length == 0 || answers.Length == 0)
            {
                exchange.Text(400, "Missing device or answers");
                return;
            }
            lock (server.Sync)
            {
                var data = Load();
                var survey = data.Tables["Surveys"].Rows.Cast<DataRow>().FirstOrDefault(row => string.Equals(Text(row, "Id"), surveyId, StringComparison.OrdinalIgnoreCase));
                if (survey == null)
                {
                    exchange.Text(404, "No survey " + surveyId);
                    return;
                }
                var now = DateTime.UtcNow;
                if (!Within(survey, "VotingEnabledFrom", "VotingEnabledTill", now))
                {
                    exchange.Text(403, "Voting is closed for this survey");
                    return;
                }
                bool multiple = string.Equals(Text(survey, "AllowMultipleSubmissions"), "true", StringComparison.OrdinalIgnoreCase);
                var submissions = data.Tables["Submissions"];
                if (!multiple && submissions.Rows.Cast<DataRow>().Any(row => Text(row, "Survey") == Text(survey, "Id") && Text(row, "Device") == device))
                {
                    exchange.Text(409, "This survey was already submitted from this device");
                    return;
                }
                var chosen = new List<DataRow>();
                foreach (var answer in answers)
                {
                    int slash = answer.IndexOf('/');
                    string questionId = slash < 0 ? "" : answer.Substring(0, slash);
                    string text = slash < 0 ? answer : answer.Substring(slash + 1);
                    var question = Children(data, "Questions", "Survey", survey).FirstOrDefault(row => string.Equals(Text(row, "Id"), questionId, StringComparison.OrdinalIgnoreCase));
                    var option = question == null ? null : Children(data, "Options", "Question", question).FirstOrDefault(row => Text(row, "Answer") == text);
                    if (option == null)
                    {
                        exchange.Text(400, "Not an answer of this survey: " + answer);
                        return;
                    }
                    chosen.Add(option);
                }
                string time = now.ToString("o", CultureInfo.InvariantCulture);
                foreach (var option in chosen)
                {
                    data.Tables["Votes"].Rows.Add(Text(survey, "Id"), Text(option, "Id"), device, time);
                }
                submissions.Rows.Add(Text(survey, "Id"), device, time);
                Save(data);
            }
            exchange.Text(200, "OK");
        }

        static DataRow Add(DataTable result, DataRow source, string type, DataRow parent)
        {
            var row = result.NewRow();
            row["Id"] = Guid.Parse(Text(source, "Id"));
            row["Type"] = type;
            row["LocalId"] = Text(source, "LocalId");
            row["Parent"] = parent == null ? "" : Text(parent, "LocalId");
            result.Rows.Add(row);
            return row;
        }

        static IEnumerable<DataRow> Children(DataSet data, string table, string parentColumn, DataRow parent)
        {
            return data.Tables[table].Rows.Cast<DataRow>().Where(row => Text(row, parentColumn) == Text(parent, "LocalId"));
        }

        /// <summary>
        /// Whether the time lies in the row's window; a missing start or end leaves that side open.
        /// </summary>
        static bool Within(DataRow row, string from, string till, DateTime now)
        {
            DateTime start, end;
            if (DateTime.TryParse(Text(row, from), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out start) && now < start)
            {
                return false;
            }
            if (DateTime.TryParse(Text(row, till), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out end) && now > end)
            {
                return false;
            }
            return true;
        }

        static string Text(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? Convert.ToString(row[column], CultureInfo.InvariantCulture) : "";
        }

        DataSet Load()
        {
            var data = new DataSet("Voting");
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
