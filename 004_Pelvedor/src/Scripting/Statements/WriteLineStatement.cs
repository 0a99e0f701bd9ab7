/*
 * Evaluates an expression, passes its text to the write action, then completes with the value
 * itself. An error from the expression is passed on without writing anything.
 */
using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;


namespace Pelvedor.Scripting.Statements
{
    public class WriteLineStatement : Statement
    {
        private readonly Action<string> _writeAction;
        private readonly Expression _expression;

        public WriteLineStatement(Action<string> writeAction, Expression expression)
        {
            _writeAction=writeAction;
            _expression=expression;
        }

        public override event EventHandler<ResultEventArgs> ExecutionCompleted;

        public override void Execute(Scope scope)
        {
            EventHandler<ResultEventArgs> handler=null;
            handler=delegate(object sender, ResultEventArgs e) {
                _expression.EvaluationCompleted-=handler;
                if (e.Exception!=null) {
                    if (ExecutionCompleted!=null) ExecutionCompleted(this, e);
                    return;
                }
                // Null is written as the text "null" rather than an empty string; other values use
                // ToString.
                _writeAction(e.Result==null ? "null" : e.Result.ToString());
                if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(e.Result));
            };
            // The handler is subscribed before Evaluate because the expression may complete
            // synchronously inside it.
            _expression.EvaluationCompleted+=handler;

            try {
                _expression.Evaluate(scope);
            }
            catch (Exception e) {
                // A synchronous throw from Evaluate is reported as this statement's error once the
                // handler is removed.
                _expression.EvaluationCompleted-=handler;
                if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(e));
            }
        }
    }
}
