using System;
using Pelvedor.Scripting.Internals;


namespace Pelvedor.Scripting.Statements
{
    /// <summary>
    /// Runs a statement and keeps its result as a variable of the given name, in the scope the
    /// statement runs in (the scope given at construction when none is given at run time). An error
    /// or a return of the statement is passed on unchanged.
    /// </summary>
    public class VariableDeclarationStatement : Statement
    {
        private readonly Scope _scope;
        private readonly string _name;
        private readonly Statement _statement;

        public VariableDeclarationStatement(Scope scope, string name, Statement statement)
        {
            _scope=scope;
            _name=name;
            _statement=statement;
        }

        public override event EventHandler<ResultEventArgs> ExecutionCompleted;

        public override void Execute(Scope scope)
        {
            var target=scope ?? _scope;
            EventHandler<ResultEventArgs> handler=null;
            handler=delegate(object sender, ResultEventArgs e) {
                _statement.ExecutionCompleted-=handler;
                if (e.Exception==null)
                    target.Declare(_name, e.Result);
                if (ExecutionCompleted!=null) ExecutionCompleted(this, e);
            };
            _statement.ExecutionCompleted+=handler;
            _statement.Execute(target);
        }
    }
}
