using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;

namespace Pelvedor.DataModel
{
    /// <summary>
    /// A query on one table of the portal: brackets of conditions, joined by AND unless OrCondition
    /// is called, and a limit. Execute reads the table from the portal (setting PELVEDOR_PORTAL_URL)
    /// and keeps the rows that pass.
    /// </summary>
    internal class CMSListQuery
    {
        readonly string tableName;
        readonly List<DataBraketCondition> brackets = new List<DataBraketCondition>();
        DataBraketCondition current;
        bool orBrackets;
        int limit;

        internal CMSListQuery(string tableName)
        {
            this.tableName = tableName;
        }

        internal void AddBraketCondition(DataBraketCondition bracket)
        {
            brackets.Add(bracket);
            current = bracket;
        }

        /// <summary>
        /// A row passes when it passes any one bracket.
        /// </summary>
        internal void OrCondition()
        {
            orBrackets = true;
        }

        internal CMSListQuery Limit(int count)
        {
            limit = count;
            return this;
        }

        /// <summary>
        /// Adds the condition to the bracket being built (a new one when none is).
        /// </summary>
        internal void Condition(IDataCondition condition)
        {
            if (current == null)
                AddBraketCondition(new DataBraketCondition());
            current.Conditions.Add(condition);
        }

        /// <summary>
        /// Makes the bracket at the index of the group the one being built.
        /// </summary>
        internal void Braket(int group, int index)
        {
            while (brackets.Count <= index)
                brackets.Add(new DataBraketCondition());
            current = brackets[index];
        }

        internal void StartBracketBlock(int group, int index)
        {
            Braket(group, index);
        }

        internal void EndBracketBlock(int group, int index)
        {
            current = null;
        }

        internal CMSList Execute()
        {
            var rows = new CMSList { Name = tableName };
            var data = new DataSet();
            using (var client = new WebClient())
            {
                client.Encoding = System.Text.Encoding.UTF8;
                data.ReadXml(new StringReader(client.DownloadString(LaunchHelper.PortalUrl + tableName)));
            }
            foreach (var row in data.TableDeserialize<CMSList>() ?? new CMSList())
            {
                var passes = brackets.Count == 0 || (orBrackets ? brackets.Any(b => b.Matches(row)) : brackets.All(b => b.Matches(row)));
                if (!passes)
                    continue;
                rows.Add(row);
                if (limit > 0 && rows.Count == limit)
                    break;
            }
            return rows;
        }
    }
}
