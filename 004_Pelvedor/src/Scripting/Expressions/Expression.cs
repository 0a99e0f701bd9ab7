using System;
using System.Linq.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Expressions
{
    /// <summary>
    /// Base for expressions. The result or error arrives through EvaluationCompleted, and a handler
    /// must be attached before Evaluate is called.
    /// </summary>
    public abstract class Expression
    {
        protected ExpressionType _nodeType;

        public abstract event EventHandler<ResultEventArgs> EvaluationCompleted;

        public abstract void Evaluate(Scope scope);

        /// <summary>
        /// The expression of a piece of script source, compiled when it is evaluated.
        /// </summary>
        public static Expression FromSource(string source)
        {
            return new SourceExpression(source);
        }

        /// <summary>
        /// The value of an expression that holds one without evaluation (a constant); null otherwise.
        /// </summary>
        public virtual object Result {
            get { return null; }
        }
    }
}
