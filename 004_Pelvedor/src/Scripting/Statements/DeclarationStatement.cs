using System;

using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
		public class DeclarationStatement : Statement
		{
			#region Fields.
			readonly Expression _expression;
			readonly string _name;
			#endregion
			
			#region Constructors.
			public DeclarationStatement(string name, Type type, Expression expression)
			{ 
				_name = name;
				_expression = expression;
			}
			#endregion
			
			#region Methods.
			public override void Execute(Scope scope)
			{
				var res = _expression.Evaluate(scope);
				if(!res.Waiting)
					Commit(scope, res.Result);
				else
					_expression.EvaluationCompleted += (sender, e) => Commit(scope, e.Result);
			}
			
			public override event EventHandler<ResultEventArgs> ExecutionCompleted;
			
			void Commit(Scope scope, DataItem[] op)
			{
				// Declares with the first result value only; the type passed to the constructor is
				// not stored.
				var res = scope.Declare(_name, op[0].Object);
				
				var handler   = ExecutionCompleted;
				var doneTuple = new ResultEventArgs(res);
				
				if (handler != null)
					handler(this, doneTuple);
			}
			#endregion
		}
}
