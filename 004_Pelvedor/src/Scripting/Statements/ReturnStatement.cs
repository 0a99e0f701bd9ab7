using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;


namespace Pelvedor.Scripting.Statements
{
    /// <summary>
    /// Evaluates its expression and passes the value on as its completion result.
    /// </summary>
    public class ReturnStatement : Statement
    {
        private readonly Expression _expression;

        public ReturnStatement()
        {

        }

        public ReturnStatement(Expression expression)
        {
            _expression=expression;
        }

        public override event EventHandler<ResultEventArgs> ExecutionCompleted;

        public override void Execute(Scope scope)
        {
            // An error reported by the expression is thrown from inside the handler, so it reaches
            // whoever raised the event.
            _expression.EvaluationCompleted+=delegate(object sender, ResultEventArgs e) {
                if (e.Exception!=null) {
                    throw new ApplicationException("Error evaluating 'Return' Statement: "+Environment.NewLine+e.Exception.Message);
                }
                if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(e.Result));
            };

            try {
                _expression.Evaluate(scope);
            }
            catch (Exception exception) {
                // Any synchronous evaluation failure becomes a ReturnException with no expression.
                throw new ReturnException(null);
            }
        }
    }
}
