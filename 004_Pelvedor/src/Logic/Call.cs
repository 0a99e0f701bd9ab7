using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Calls the named resource, then runs the nested statements.
    /// </summary>
    internal class Call : Statement
    {
        readonly string target;
        readonly IEnumerable<Statement> statements;

        public Call(string target, IEnumerable<Statement> statements)
        {
            this.target = target;
            this.statements = statements;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The Call statement is not written yet.");
        }
    }
}
