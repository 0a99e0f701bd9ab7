using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	/// <summary>
	/// Command handling methods.
	/// </summary>
	internal class WebCommandHandler : IWebCommandHandler, ICommandHandler
	{
		/// <summary>
		/// True to allow unencrypted commands to be handled.
		/// </summary>
		/// <value><c>true</c> if allow unencrypted; otherwise, <c>false</c>.</value>
		internal bool AllowUnencrypted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{				
				_allowUnencrypted = value;
			}
		}

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Setting a key makes the handler expect encrypted commands.
		/// </summary>
		public string Key
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				crypto = string.IsNullOrEmpty(value) ? null : new VerySimpleCrypto();
			}
		}

		static WebCommandHandler()
		{
			commandRegex = new Regex(@"^/?(?<name>[A-Za-z_][A-Za-z0-9_]*)(?:/(?<args>.*))?$", RegexOptions.Compiled);
		}

		/// <summary>
		/// The registered libraries, each with its instance once one is made.
		/// </summary>
		private readonly Dictionary<Type, object> libraries = new Dictionary<Type, object>();

		private Type methodAttributeType = typeof(PelvedorMethodAttribute);

		/// <summary>
		/// Two ways to build a handler: from a type whose methods act as the command library, or
		/// from a Guid.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WebCommandHandler(Type methodLibrary)
		{
			RegisterCommandLibrary(methodLibrary);
		}

		/// <summary>
		/// The library is the class of this assembly whose PelvedorID is the id.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WebCommandHandler(Guid id)
		{
			var library = typeof(WebCommandHandler).Assembly.GetTypes().FirstOrDefault(t =>
				t.GetCustomAttributes(typeof(PelvedorIDAttribute), false).Cast<PelvedorIDAttribute>().Any(a => a.ID == id));
			if (library == null)
				throw new ArgumentException("No command library has the id " + id, nameof(id));
			RegisterCommandLibrary(library);
		}

		/// <summary>
		/// Runs the command the path names (Name/arg/arg?x=arg) with the arguments of the path, then
		/// those of the query string, in order. The answer is the result as text (objects as JSON),
		/// or null when no library has the command or it is refused or fails.
		/// </summary>
		public byte[] InvokeCommand(string path, string queryString, Action<byte[]> callback)
		{
			var command = Parse(path, queryString);
			if (command == null)
				return null;
			if (crypto != null || !_allowUnencrypted)
			{
				// Encrypted commands cannot be read here, and unencrypted ones only when allowed.
				command.State = CommandState.Rejected;
				HandleError(command.Name, new UnauthorizedAccessException("The command '" + command.Name + "' is not allowed unencrypted."));
				return null;
			}

			foreach (var library in libraries.Keys.ToList())
			{
				var method = library.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.IsDefined(methodAttributeType, true)
						&& CommandHandler.CommandNames(m).Any(n => string.Equals(n, command.Name, StringComparison.OrdinalIgnoreCase))
						&& m.GetParameters().Length >= command.Arguments.Count
						&& m.GetParameters().Skip(command.Arguments.Count).All(p => p.IsOptional));
				if (method == null)
					continue;
				try
				{
					var parameters = method.GetParameters().ToList();
					var prms = new object[parameters.Count];
					for (int i = 0; i < prms.Length; i++)
						ConvertToParameters(command, parameters, prms, i);
					var target = method.IsStatic ? null : Instance(library);
					var result = method.Invoke(target, prms);
					command.State = CommandState.Executed;
					var answer = Encoding.UTF8.GetBytes(result == null ? "" : result as string ?? Newtonsoft.Json.JsonConvert.SerializeObject(result));
					callback?.Invoke(answer);
					return answer;
				}
				catch (Exception e)
				{
					command.State = CommandState.Failed;
					HandleError(command.Name, e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
					return null;
				}
			}
			return null;
		}

		Command Parse(string path, string queryString)
		{
			var match = commandRegex.Match(path ?? "");
			if (!match.Success)
				return null;
			var arguments = new List<string>();
			if (match.Groups["args"].Success && match.Groups["args"].Value.Length > 0)
				arguments.AddRange(match.Groups["args"].Value.Split('/').Select(Uri.UnescapeDataString));
			foreach (var pair in (queryString ?? "").TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var equals = pair.IndexOf('=');
				arguments.Add(Uri.UnescapeDataString((equals < 0 ? pair : pair.Substring(equals + 1)).Replace('+', ' ')));
			}
			return new Command { CommandName = match.Groups["name"].Value, Parameters = arguments, State = CommandState.Parsed };
		}

		object Instance(Type library)
		{
			object instance;
			if (!libraries.TryGetValue(library, out instance) || instance == null)
			{
				instance = Activator.CreateInstance(library, true);
				(instance as ICommandMethodLibrary)?.Initialize();
				libraries[library] = instance;
			}
			return instance;
		}

		/// <summary>
		/// Checks to see if this is an error condition. If so, it calls itself with the error and then tries for 
		/// the base error.
		/// </summary>
		/// <param name="name">Name of the error to fire.</param>
		/// <param name="error">Exception that was thrown.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HandleError(string name, Exception error)
		{
			if (error == null)
				return;
			Log.Error(error);
			var baseError = error.GetBaseException();
			if (baseError != error)
				HandleError(name, baseError);
		}

		/// <summary>
		/// Fills prms from the command's string parameters, guided by the target method's
		/// ParameterInfo list. The i argument is an index into those lists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ConvertToParameters(Command command, List<ParameterInfo> parameters, object[] prms, int i)
		{
			prms[i] = i < command.Arguments.Count
				? CommandHandler.ConvertArgument(command.Arguments[i], parameters[i].ParameterType)
				: parameters[i].DefaultValue;
		}

		/// <summary>
		/// The attribute that marks the command methods (and, for RegisterAssembly, the library
		/// classes); PelvedorMethod when not set.
		/// </summary>
		public Type CommandMethodAttributeType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				methodAttributeType = value ?? typeof(PelvedorMethodAttribute);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterAssembly(Assembly assembly)
		{
			foreach (var library in PelvedorForms.RetrieveAttributedClasses(assembly, methodAttributeType, true))
				RegisterCommandLibrary(library);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterCommandLibrary(Type commandLibraryType)
		{
			if (!libraries.ContainsKey(commandLibraryType))
				libraries.Add(commandLibraryType, null);
		}

		/// <summary>
		/// Shows the command name and its parameters in the debugger.
		/// </summary>
		[System.Diagnostics.DebuggerDisplay("{CommandName}({Parameters})")]
		private class Command
		{
			private string _commandName;
			private List<string> _parameters;
			private CommandState _state;

			internal string CommandName
			{
				[MethodImpl(MethodImplOptions.NoInlining)]set
				{
					_commandName = value;
				}
			}

			internal List<string> Parameters
			{
				[MethodImpl(MethodImplOptions.NoInlining)]set
				{
					_parameters = value;
				}
			}

			internal CommandState State
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					_state = value;
				}
			}

			internal string Name { get { return _commandName; } }

			internal List<string> Arguments { get { return _parameters; } }
		}

		private bool _allowUnencrypted;

		private string _name;

		/// <summary>
		/// Static and readonly, so one compiled pattern is shared by all handler instances and is
		/// assigned only in the static initialiser.
		/// </summary>
		private static readonly Regex commandRegex;

		/// <summary>
		/// Per-instance crypto object used for commands that arrive encrypted.
		/// </summary>
		private VerySimpleCrypto crypto;
	}
}
