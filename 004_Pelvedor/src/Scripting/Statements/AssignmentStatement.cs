/*
 * Assigns the result of an expression, either to a named variable in the scope or through a field
 * expression, and reports the assigned value or an error through ExecutionCompleted. Execute hooks
 * EvaluationCompleted and starts the evaluation, and Commit writes the value once it arrives.
 */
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
				// Commits when EvaluationCompleted reports the value; an error is passed on.
				EventHandler<ResultEventArgs> handler = null;
				handler = (sender, e) =>
				{
					// The handler removes itself first, so a later evaluation of the same
					// expression does not commit again.
					_expression.EvaluationCompleted -= handler;
					if (e.Exception != null)
					{
						ExecutionCompleted?.Invoke(this, e);
						return;
					}
					Commit(scope, e.Result);
				};
				// The handler is subscribed before Evaluate, because an expression may complete
				// during the Evaluate call itself.
				_expression.EvaluationCompleted += handler;
				_expression.Evaluate(scope);
			}

			public override event EventHandler<ResultEventArgs> ExecutionCompleted;
			
			void Commit(Scope scope, object exec)
			{
				// A field target (Label.Text = ...) is set through its FieldExpression; a name is
				// assigned in the scope that declares it.
				object res;
				try
				{
					// The name constructor leaves _field null, so that constructor always takes
					// the scope branch.
					if (_field is FieldExpression)
					{
						((FieldExpression)_field).SetValue(scope, exec);
						res = exec;
					}
					else
						res = scope.Assign(_name, exec);
				}
				catch (Exception e)
				{
					// Failures while writing are reported as an error result and are not rethrown.
					ExecutionCompleted?.Invoke(this, new ResultEventArgs(e));
					return;
				}
				
				var handler = ExecutionCompleted;
				var doneArgs = new ResultEventArgs(res);
				
				if (handler != null)
					handler(this, doneArgs);
			}

			#endregion
		}
}
