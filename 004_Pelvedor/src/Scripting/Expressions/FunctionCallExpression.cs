using System;
using System.Collections.Generic;
using Pelvedor.Scripting.Internals;
using Pelvedor.Scripting.Statements;

namespace Pelvedor.Scripting.Expressions
{
    /// <summary>
    /// Calls a named function with a list of argument expressions.
    /// </summary>
    public class FunctionCallExpression : Expression
    {
        private readonly List<Expression> _arguments;
        private readonly string _name;
        private List<string> _fields;

        private List<object> args;

        public FunctionCallExpression(string name, List<string> fields, List<Expression> arguments)
        {
            _name=name;
            _fields=fields;
            _arguments=arguments;
        }

        private void LoadArgument(Scope scope, int i)
        {
        }

        /// <summary>
        /// EvaluationCompleted is never raised here, so a caller that waits on the event never
        /// continues.
        /// </summary>
        public override void Evaluate(Scope scope)
        {
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;
    }
}
