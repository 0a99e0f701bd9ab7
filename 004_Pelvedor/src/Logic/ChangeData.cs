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
            // The nested statements give the new value: the last one's result.
            ExecuteAll(statements, scope, value =>
            {
                if (target != null)
                {
                    // An object the command handler knows takes the value as its text or value.
                    var property = target.GetType().GetProperty("Text") ?? target.GetType().GetProperty("Value");
                    if (property != null && property.CanWrite)
                        property.SetValue(target, property.PropertyType == typeof(string) ? LogicValues.Text(value) : value);
                    else
                        LogicEngine.ScriptError("ChangeData: {0} takes no value", target.GetType().Name);
                }
                else if (!string.IsNullOrEmpty(targetName))
                {
                    LogicValues.Data[targetName] = value;
                }
                callback?.Invoke(value);
            });
        }
    }
}
