using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Runs one of its branches depending on its condition; the branches are parsed with the
    /// given parser.
    /// </summary>
    internal class If : Statement
    {
        readonly List<XElement> elements;
        readonly Func<XElement, Statement> parse;
        readonly string condition;
        readonly List<Statement> whenTrue = new List<Statement>();
        readonly List<Statement> whenFalse = new List<Statement>();

        /// <summary>
        /// The first element holds the condition; the children of Then (or the other elements)
        /// are the true branch, the children of Else the false branch.
        /// </summary>
        public If(List<XElement> elements, Func<XElement, Statement> parse)
        {
            this.elements = elements;
            this.parse = parse;
            if (elements.Count == 0 || string.IsNullOrWhiteSpace(elements[0].Value))
                throw new FormatException("Condition is not set in If element");
            condition = elements[0].Value;
            foreach (var element in elements.Skip(1))
            {
                if (element.Name.LocalName == "Then")
                    whenTrue.AddRange(element.Elements().Select(parse));
                else if (element.Name.LocalName == "Else")
                    whenFalse.AddRange(element.Elements().Select(parse));
                else
                    whenTrue.Add(parse(element));
            }
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            var condition = LogicValues.IsTrue(LogicValues.Evaluate(this.condition));
            ExecuteAll(condition ? whenTrue : whenFalse, scope, callback);
        }
    }
}
