using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Runs a piece of JavaScript.
    /// </summary>
    internal class ExecuteJavascript : Statement
    {
        readonly string script;

        public ExecuteJavascript(string script)
        {
            this.script = script;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The ExecuteJavascript statement is not written yet.");
        }
    }
}
