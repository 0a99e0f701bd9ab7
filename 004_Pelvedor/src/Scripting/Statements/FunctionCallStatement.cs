using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Pelvedor.Scripting.Expressions;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting.Statements
{
		public class FunctionCallStatement : Statement
		{
			#region Fields.
			readonly List<Expression> _arguments;
			readonly string _name;
			
			List<string> _fields;
			
			List<Object> args;
			#endregion
			
			#region Constructors.
			public FunctionCallStatement(
				string name, 
				List<string> fields,
				List<Expression> arguments)
			{
				_name       = name;
				_fields     = fields;
				_arguments  = arguments;
			}
			#endregion
			
			#region Methods.
			private void LoadArgument(Scope scope, int i)
			{
				var arg = _arguments [i];
				EventHandler<ResultEventArgs> DelayLoop = null;
				DelayLoop = (object sender, ResultEventArgs e) =>
				{
					arg.EvaluationCompleted -= DelayLoop;
					args.Add(e.Result);

					if(++i == _arguments.Count)
					{
						Commit (scope);
						return;
					}
					LoadArgument(scope, i);
				};
				arg.EvaluationCompleted += DelayLoop;
				arg.Evaluate (scope);
			}
			
			public override void Execute (Scope scope)
			{
				args = new List<Object> ();

				if (_arguments.Count > 0)
					LoadArgument (scope, 0);
				else
					Commit (scope);
			}
			
			public override event EventHandler<ResultEventArgs> ExecutionCompleted;
			
			private void Commit(Scope scope)
			{
				#if DEBUG
				Debug.WriteLine(string.Format("Calling {0} with {1} arguments", _name, args.Count));
				#endif
				
				try 
				{
					var command = scope.FindCommand(_name, args.Count);
					var methodInfo = command == null ? null : CommandHandler.FindCommandMethod(command.GetType(), _name, args);
					if(methodInfo == null)
						throw new MethodNotFoundException();
					var argTypes   = methodInfo.GetParameters().Select(p => p.ParameterType).ToArray();

					if(argTypes.Length == 1 && argTypes[0] == typeof(object[]))
					    methodInfo.Invoke(command, new object[] { args.ToArray()});
					else
					{
						for (int i = 0;i < argTypes.Length; i++){
							
							switch((argTypes[i].Name)){
									
									case "Int32":
										if(!(args[i] is int))
											args[i] = Convert.ToInt32(args[i]);
										break;
									case "Int64":
										if(!(args[i] is long))
											args[i] = Convert.ToInt64(args[i]);
										break;
									case "Double":
										if(!(args[i] is double))
											args[i] = Convert.ToDouble(args[i]);
										break;
									case "String":
										if(args[i] != null && !(args[i] is string))
											args[i] = Convert.ToString(args[i]);
										break;
								
								
							}
							
						}
						methodInfo.Invoke(command, args.ToArray());
					}
					
					if(methodInfo.IsDefined(typeof(CompletedEventAttribute), true))
					{
						var attribute = (methodInfo.GetCustomAttributes(typeof(CompletedEventAttribute), true) as CompletedEventAttribute[])[0];
					
						var eventInfo = command.GetType().GetEvent(attribute.EventName);
					
						if(eventInfo == null)
							throw new EventNotFoundException();
					
						//handle this event
						var theHandler = ExecutionCompleted;
						if (theHandler != null)
						{
							EventHandler<ResultEventArgs> handler = (sender, e) => theHandler(this, e);
							eventInfo.AddEventHandler(command, handler);
						}
					}
				}
				catch(Exception e)
				{
					var theHandler = ExecutionCompleted;
					
					var doneArgs = new ResultEventArgs
					{
						Completed = false,
					};

					if(e is Pelvedor.Scripting.Internals.MethodNotFoundException){
						
							doneArgs.ErrorCode = ErrorCode.InternalFunctionNotFound;
							Debug.WriteLine("ScriptRuntimeError> Funktion konnte nicht gefunden werden.");
							
					}

					if(e is Pelvedor.Scripting.Internals.EventNotFoundException){
						

							doneArgs.ErrorCode = ErrorCode.EventNotFound;
							Debug.WriteLine("ScriptRuntimeError> Event konnte nicht gefunden werden.");
							
					}

					if (theHandler != null)
						theHandler (this, doneArgs);
				}
			}
			#endregion
		}
}
