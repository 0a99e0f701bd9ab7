using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Opens the URI, then runs the nested statements.
    /// </summary>
    internal class OpenUri : Statement
    {
        readonly string uri;
        readonly bool talking;
        readonly IEnumerable<Statement> statements;

        public OpenUri(string uri, bool talking, IEnumerable<Statement> statements)
        {
            this.uri = uri;
            this.talking = talking;
            this.statements = statements;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The OpenUri statement is not written yet.");
        }
    }
}
