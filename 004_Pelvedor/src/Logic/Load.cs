using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using Foundation;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Loads the named resource, then runs the nested statements.
    /// </summary>
    internal class Load : Statement
    {
        readonly string target;
        readonly IEnumerable<Statement> statements;

        public Load(string target, IEnumerable<Statement> statements)
        {
            this.target = target;
            this.statements = statements;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The value kept by Save under this name comes back into the data.
            var kept = NSUserDefaults.StandardUserDefaults.StringForKey(Save.KeyPrefix + target);
            if (kept != null)
                LogicValues.Data[target] = kept;
            else
                LogicEngine.ScriptError("Load: no value {0} is kept", target);
            ExecuteAll(statements, scope, r => callback?.Invoke(kept));
        }
    }
}
