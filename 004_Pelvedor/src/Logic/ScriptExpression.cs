using System;

using Pelvedor.Scripting;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Logic
{
    internal class ScriptExpression : Statement
    {
        Expression evaluation;
        Expressions.IExpression evaluation2;

        public ScriptExpression(string value)
            : base()
        {
            evaluation = Expression.FromSource(value);

#if DEBUG
            evaluation2 = Expressions.Parser.ParseToExpression(value);
#else
            try
            {
                evaluation2 = Expressions.Parser.ParseToExpression(value);
            }
            catch
            {
                Log("ERROR Compling expression '{0}'", value);
            }
#endif
        }


        public override void Execute(Scope scope, Action<object> callback)
        {
            var isnull = (scope.Block == null || scope.Block.ViewController == null);
            if (isnull) return;

            if (evaluation2 != null)
            {
                var expression = new AMExpression(evaluation2);
                expression.EvaluationCompleted += (sender, e) => callback(e.Result);
                expression.Evaluate(scope);
            }
            else
            {
                EventHandler<ResultEventArgs> handler = null;
                handler = (sender, e) =>
                {
                    evaluation.EvaluationCompleted -= handler;
                    if (!isnull) callback(e.Result);
                };
                evaluation.EvaluationCompleted += handler;
                evaluation.Evaluate(scope);
            }
        }
    }


    internal class AMExpression : Expression
    {
        Expressions.IExpression expr;

        public AMExpression(Expressions.IExpression expr)
        {
            this.expr = expr;
        }

        public override void Evaluate(Scope scope)
        {
            EvaluationCompleted?.Invoke(this, new ResultEventArgs(expr.Evaluate(scope), scope));
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;
    }
}
