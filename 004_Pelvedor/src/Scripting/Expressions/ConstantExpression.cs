/*
 * Holds a fixed value. Result returns the value without evaluation, and Evaluate raises
 * EvaluationCompleted with it synchronously, before returning.
 */
using System;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Expressions
{
    public class ConstantExpression : Expression
    {
        private readonly object _value;

        public ConstantExpression(object value)
        {
            _value = value;
        }

        public override object Result {
            get { return _value; }
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;

        public override void Evaluate(Scope scope)
        {
            // With no subscriber, the value is simply not delivered.
            if (EvaluationCompleted != null) EvaluationCompleted(this, new ResultEventArgs(_value));
            return;
        }
    }
}
