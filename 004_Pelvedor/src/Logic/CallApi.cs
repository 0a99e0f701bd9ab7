using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Calls the named API method, then runs the nested statements.
    /// </summary>
    internal class CallApi : Statement
    {
        readonly string target;
        readonly IEnumerable<Statement> statements;

        public CallApi(string target, IEnumerable<Statement> statements)
        {
            this.target = target;
            this.statements = statements;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The CallApi statement is not written yet.");
        }
    }
}
