using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using System.Linq;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Runs the case among the elements that matches.
    /// </summary>
    internal class Switch : Statement
    {
        readonly IEnumerable<XElement> cases;

        readonly string subject;
        readonly List<KeyValuePair<string, List<Statement>>> branches = new List<KeyValuePair<string, List<Statement>>>();
        List<Statement> otherwise = new List<Statement>();

        /// <summary>
        /// The first element holds the subject; each Case element (its value attribute) and the
        /// Default element hold the statements of their branch.
        /// </summary>
        public Switch(IEnumerable<XElement> cases)
        {
            this.cases = cases;
            var list = cases.ToList();
            if (list.Count == 0 || string.IsNullOrWhiteSpace(list[0].Value))
            {
                LogicEngine.ParseError("Subject is not set in Switch element");
                return;
            }
            subject = list[0].Value;
            foreach (var element in list.Skip(1))
            {
                var statements = element.Elements().Select(LogicEngine.ParseStatement).ToList();
                var value = (string)element.Attribute("value");
                if (element.Name.LocalName == "Default")
                    otherwise = statements;
                else if (value == null)
                    LogicEngine.ParseError("Case has no value in Switch element");
                else if (branches.Any(b => b.Key == value))
                    LogicEngine.ParseError("Duplicate case {0} in Switch element", value);
                else
                    branches.Add(new KeyValuePair<string, List<Statement>>(value, statements));
            }
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The first case whose value equals the subject's runs; else the Default.
            var value = LogicValues.Text(LogicValues.Evaluate(subject));
            var chosen = branches.FirstOrDefault(b => b.Key == value).Value ?? otherwise;
            ExecuteAll(chosen, scope, callback);
        }
    }
}
