using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;


namespace Pelvedor.Scripting.Statements
{
    /// <summary>
    /// Evaluates an expression for its effect (a call) and reports its value or error.
    /// </summary>
    public class ExpressionStatement : Statement
    {
        private readonly Expression _expression;

        public ExpressionStatement(Expression expression)
        {
            _expression=expression;
        }

        public override event EventHandler<ResultEventArgs> ExecutionCompleted;

        public override void Execute(Scope scope)
        {
            EventHandler<ResultEventArgs> handler=null;
            handler=delegate(object sender, ResultEventArgs e) {
                _expression.EvaluationCompleted-=handler;
                if (ExecutionCompleted!=null) ExecutionCompleted(this, e);
            };
            _expression.EvaluationCompleted+=handler;
            _expression.Evaluate(scope);
        }
    }
}
