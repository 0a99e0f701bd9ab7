using System;
using System.Collections.Generic;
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

        public If(List<XElement> elements, Func<XElement, Statement> parse)
        {
            this.elements = elements;
            this.parse = parse;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The If statement is not written yet.");
        }
    }
}
