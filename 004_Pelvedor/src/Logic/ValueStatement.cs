using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Reports the value of its expression.
    /// </summary>
    internal class ValueStatement : Statement
    {
        readonly Expressions.IExpression expression;

        public ValueStatement(Expressions.IExpression expression)
        {
            this.expression = expression;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            callback?.Invoke((expression as Expressions.StaticValue)?.Value);
        }
    }
}
