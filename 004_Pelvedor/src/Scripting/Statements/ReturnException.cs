using System;
using Pelvedor.Scripting.Expressions;


namespace Pelvedor.Scripting.Statements
{
    /// <summary>
    /// Carries a return value as an exception. Expression holds the returned expression, whose
    /// Result the function runner reads; it may be null.
    /// </summary>
    public class ReturnException : Exception
    {
        private Expression _expression;

        public ReturnException()
        {

        }

        public ReturnException(Expression expression)
        {
            _expression=expression;
        }

        public Expression Expression {
            get { return _expression; }
            set { _expression=value; }
        }
    }
}
