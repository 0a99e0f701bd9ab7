/*
 * Evaluates its expression and completes with the value wrapped in a ConstantExpression inside a
 * ReturnException, reported as the completion's error. Statement runners therefore stop, and the
 * enclosing function completes with that value.
 */
using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;


namespace Pelvedor.Scripting.Statements
{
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
            // An error reported by the expression is passed on as the statement's error.
            EventHandler<ResultEventArgs> handler=null;
            // The handler removes itself after one use, so repeated runs do not stack handlers.
            handler=delegate(object sender, ResultEventArgs e) {
                _expression.EvaluationCompleted-=handler;
                if (e.Exception!=null) {
                    if (ExecutionCompleted!=null) ExecutionCompleted(this, e);
                    return;
                }
                // The value is reported as a ReturnException, which ends the function it stands in.
                if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(new ReturnException(new ConstantExpression(e.Result))));
            };
            // The handler is subscribed before Evaluate because the expression may complete
            // synchronously inside it.
            _expression.EvaluationCompleted+=handler;

            try {
                _expression.Evaluate(scope);
            }
            catch (Exception exception) {
                // A synchronous throw from the expression becomes a thrown ReturnException with no
                // expression, which FunctionStatement turns into a null result.
                _expression.EvaluationCompleted-=handler;
                throw new ReturnException(null);
            }
        }
    }
}
