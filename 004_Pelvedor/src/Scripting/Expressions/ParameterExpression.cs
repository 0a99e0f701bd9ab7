using System;
using Pelvedor.Scripting.Internals;


namespace Pelvedor.Scripting.Expressions
{
    /// <summary>
    /// Refers to a scope variable by name, such as the "v" plus index names made by the statement
    /// wrappers.
    /// </summary>
    public class ParameterExpression : Expression
    {
        private readonly string _name;

        public ParameterExpression(string name)
        {
            _name=name;
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;

        /// <summary>
        /// Raises EvaluationCompleted with the variable's value, or with an error for a name no scope
        /// declares.
        /// </summary>
        public override void Evaluate(Scope scope)
        {
            var variable=scope.Lookup(_name) as VariableSymbol;
            var result=variable!=null
                ? new ResultEventArgs(variable.Value)
                : new ResultEventArgs(new ScriptExecuteException(string.Format("'{0}' is unknown.", _name)));
            if (EvaluationCompleted!=null) EvaluationCompleted(this, result);
        }
    }
}
