using System;
using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
		public class AssignmentStatement : Statement
		{
			#region Fields.
			readonly Expression _expression;
			readonly Expression _field;
			readonly string _name;

			object _value;
			#endregion

			#region Constructors.
			public AssignmentStatement (string name, Expression expression)
			{
				_name = name;
				_expression = expression;
			}

			public AssignmentStatement(Expression field, Expression expression)
			{
				_expression = expression;
				_field = field;
			}
			#endregion

			#region Methods.
			public override void Execute (Scope scope)
			{
				var res = _expression.Evaluate(scope);
				// Evaluates at once, or waits for EvaluationCompleted; a handler is added on every
				// wait, so one expression that is run again commits once per wait.
				if(!res.Waiting)
					Commit(scope, res.Result);
				else
					_expression.EvaluationCompleted += (sender, e) => Commit(scope, e.Result);
			}

			public override event EventHandler<ResultEventArgs> ExecutionCompleted;
			
			void Commit(Scope scope, DataItem[] op)
			{
				// Only the first result item is stored; the _field constructor leaves _name null,
				// and Assign still gets that null.
				var exec = op[0].Object;
				var res  = scope.Assign(_name, exec);
				
				var handler = ExecutionCompleted;
				var doneArgs = new ResultEventArgs(res);
				
				if (handler != null)
					handler(this, doneArgs);
			}

			#endregion
		}
}
