using System;

namespace Pelvedor.Expressions
{
    /// <summary>
    /// A binding of a template that hands the value of its expression for the bound data item to
    /// an action, e.g. one that sets a colour of a control.
    /// </summary>
    class ExpressionBinding : Assignment
    {
        readonly Action<object> apply;

        public ExpressionBinding(IExpression value, Action<object> apply)
            : base(value)
        {
            this.apply = apply;
        }

        public override void Execute(object context)
        {
            apply(value.Evaluate(context));
        }

        /// <summary>
        /// Measuring needs the value too, since it may change the size of the control.
        /// </summary>
        public override void ExecuteForMeasureMode(object context)
        {
            apply(value.Evaluate(context));
        }
    }
}
