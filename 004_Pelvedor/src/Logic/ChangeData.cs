using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Changes the data of an object, either the object itself or one known only by name, through
    /// the nested statements.
    /// </summary>
    internal class ChangeData : Statement
    {
        readonly object target;
        readonly string targetName;
        readonly IEnumerable<Statement> statements;

        public ChangeData(object target, IEnumerable<Statement> statements)
        {
            this.target = target;
            this.statements = statements;
        }

        public ChangeData(string targetName, IEnumerable<Statement> statements)
        {
            this.targetName = targetName;
            this.statements = statements;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The ChangeData statement is not written yet.");
        }
    }
}
