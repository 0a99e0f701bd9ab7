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
        /// EvaluationCompleted is never raised here.
        /// </summary>
        public override void Evaluate(Scope scope)
        {
        }
    }
}
