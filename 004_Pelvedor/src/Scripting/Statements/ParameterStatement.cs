using System;
using Pelvedor.Scripting.Internals;


namespace Pelvedor.Scripting.Statements
{
    /// <summary>
    /// A function's parameter: declares the argument bound to it (Value) in the call's scope.
    /// </summary>
    public class ParameterStatement : Statement
    {
        private readonly string _name;

        public ParameterStatement(string name)
        {
            _name=name;
        }

        public object Value { get; set; }

        public override event EventHandler<ResultEventArgs> ExecutionCompleted;

        public override void Execute(Scope scope)
        {
            scope.Declare(_name, Value);
            if (ExecutionCompleted!=null) ExecutionCompleted(this, new ResultEventArgs(Value));
        }
    }
}
