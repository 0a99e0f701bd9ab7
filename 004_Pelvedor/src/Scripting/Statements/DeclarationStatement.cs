/*
 * Declares a new name in the scope with the value of an expression, evaluating it asynchronously
 * and reporting what Scope.Declare returns through ExecutionCompleted. An evaluation error is
 * passed on without declaring anything.
 */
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
				EventHandler<ResultEventArgs> handler = null;
				handler = (sender, e) =>
				{
					_expression.EvaluationCompleted -= handler;
					if (e.Exception != null)
					{
						ExecutionCompleted?.Invoke(this, e);
						return;
					}
					Commit(scope, e.Result);
				};
				// The handler is subscribed before Evaluate and removes itself when it runs, as in
				// AssignmentStatement.
				_expression.EvaluationCompleted += handler;
				_expression.Evaluate(scope);
			}
			
			public override event EventHandler<ResultEventArgs> ExecutionCompleted;
			
			void Commit(Scope scope, object op)
			{
				// The type passed to the constructor is not stored.
				var res = scope.Declare(_name, op);
				
				// Unlike AssignmentStatement, an exception from Declare is not caught here.
				var handler   = ExecutionCompleted;
				var doneTuple = new ResultEventArgs(res);
				
				if (handler != null)
					handler(this, doneTuple);
			}
			#endregion
		}
}
