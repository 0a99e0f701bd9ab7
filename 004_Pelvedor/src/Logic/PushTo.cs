using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Pushes the named resource onto the navigation stack, then runs the nested statements.
    /// </summary>
    internal class PushTo : Statement
    {
        readonly string target;
        readonly IEnumerable<Statement> statements;

        public PushTo(string target, IEnumerable<Statement> statements)
        {
            this.target = target;
            this.statements = statements;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The PushTo statement is not written yet.");
        }
    }
}
