using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Navigates to the named resource, then runs the nested statements.
    /// </summary>
    internal class GoTo : Statement
    {
        readonly string target;
        readonly IEnumerable<Statement> statements;
        readonly XElement xml;

        public GoTo(string target, IEnumerable<Statement> statements, XElement xml)
        {
            this.target = target;
            this.statements = statements;
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The GoTo statement is not written yet.");
        }
    }
}
