using System;
using System.Collections.Generic;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Expressions
{
    /// <summary>
    /// A named value followed by a chain of field names.
    /// </summary>
    public class FieldExpression : Expression
    {
        private readonly List<string> _fields;
        private readonly string _name;

        public FieldExpression(string name, List<string> fields)
        {
            _name = name;
            _fields = fields;
        }

        public override event EventHandler<ResultEventArgs> EvaluationCompleted;

        /// <summary>
        /// EvaluationCompleted is never raised here, so anything waiting on it gets no result.
        /// </summary>
        public override void Evaluate(Scope scope)
        { 
        }

        public void SetValue(Scope scope, object value)
        {
        }
    }
}
