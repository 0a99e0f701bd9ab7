using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using Pelvedor.Expressions;
using static Pelvedor.Expressions.Parser;
using Foundation;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	internal partial class CommandHandler : ICommandHandler
	{
		/// <summary>
		/// Pattern used to recognise command text; its initialisation is not in this file, so it
		/// stays null until a static constructor elsewhere assigns it.
		/// </summary>
		private static readonly Regex commandRegex;

		/// <summary>
		/// Guards commandMethodLibraries; both registration paths take this lock before adding, so
		/// concurrent registration cannot corrupt the dictionary.
		/// </summary>
		private readonly object synchronizationToken = new object();

		/// <summary>
		/// Keyed by the library type's full name (Type.ToString()), so each type can be registered
		/// at most once.
		/// </summary>
		private readonly Dictionary<string, CommandMethodLibraryInstance> commandMethodLibraries = new Dictionary<string, CommandMethodLibraryInstance>();

		private ControlResolver controlResolver;

		private string lastCommand;

		public List<string> Commands { get; } = new List<string>();

		public string Name { get; private set; }

		public Type CommandMethodAttributeType { get; private set; }

		private CommandHandler() : base()
		{
			return;
		}

		/// <summary>
		/// Registers everything attributed in the application assembly first, then every Type held
		/// in the library items cache; a type reached by both routes is added twice and the second
		/// Add throws.
		/// </summary>
		public CommandHandler(string name, Type commandMethodAttributeType) : this()
		{
			ItemsCache libraryItemsCache;
			Assembly applicationAssembly;

			this.Name = name;
			this.CommandMethodAttributeType = commandMethodAttributeType;
			applicationAssembly = Library.Application.Classes.Assembly;
			this.RegisterAssembly(applicationAssembly);
			libraryItemsCache = Library.Application.Classes.GetLibraryItemsCache();
			// Cache values can be other objects besides Type; only Type entries are registered.
			foreach (object @class in libraryItemsCache.Items.Values)
			{
				if (!(@class is Type))
				{
					continue;
				}

				this.RegisterCommandLibrary((Type) @class);
			}

			return;
		}

		/// <summary>
		/// The object the control resolver knows by this name, else the registered library or
		/// script object of that name; null when there is none.
		/// </summary>
		public object GetObject(string name)
		{
			ControlResolver resolver = this.controlResolver;
			object found = resolver == null ? null : resolver(name);
			if (found != null || string.IsNullOrEmpty(name))
			{
				return found;
			}
			// Next a registered library known by its class name or its Name (Application, ui ...).
			lock (this.synchronizationToken)
			{
				foreach (CommandMethodLibraryInstance library in this.commandMethodLibraries.Values)
				{
					if (library.IsNamed(name))
					{
						return library.GetInstance();
					}
				}
			}
			// Last the script's own objects (Device, Camera), one of each per handler.
			foreach (Type type in scriptObjectTypes)
			{
				if (string.Equals(type.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					lock (this.synchronizationToken)
					{
						object instance;
						if (!this.scriptObjects.TryGetValue(type, out instance))
							this.scriptObjects[type] = instance = Activator.CreateInstance(type, true);
						return instance;
					}
				}
			}
			return null;
		}

		private static readonly Type[] scriptObjectTypes = { typeof(Scripting.Device), typeof(Scripting.Camera) };

		private readonly Dictionary<Type, object> scriptObjects = new Dictionary<Type, object>();

		/// <summary>
		/// The library instance that offers a command of the name taking count arguments; null when
		/// no registered library does.
		/// </summary>
		internal object FindLibrary(string commandName, int count)
		{
			lock (this.synchronizationToken)
			{
				foreach (CommandMethodLibraryInstance library in this.commandMethodLibraries.Values)
				{
					if (library.HasCommand(commandName, count))
					{
						return library.GetInstance();
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The names a command method is called by: its own, and those its PelvedorMethod and
		/// ScriptMethod attributes give.
		/// </summary>
		internal static IEnumerable<string> CommandNames(MethodInfo method)
		{
			yield return method.Name;
			foreach (PelvedorMethodAttribute attribute in method.GetCustomAttributes(typeof(PelvedorMethodAttribute), true))
			{
				if (attribute.MethodName != null)
					yield return attribute.MethodName;
			}
			foreach (ScriptMethodAttribute attribute in method.GetCustomAttributes(typeof(ScriptMethodAttribute), true))
			{
				if (attribute.MethodName != null)
					yield return attribute.MethodName;
			}
		}

		/// <summary>
		/// Runs a command string such as "Call(\"123\")" or "Application.OpenWebSite(\"http://x\")"
		/// (the "AM:" prefix may be left on); errors go to HandleError.
		/// </summary>
		public object Execute(string commandText)
		{
			Command command = null;
			try
			{
				command = Command.Parse(this, commandText);
				this.lastCommand = commandText;
				this.Commands.Add(commandText);
				return command.Invoke();
			}
			catch (TargetInvocationException e)
			{
				this.HandleError(commandText, e.InnerException ?? e);
			}
			catch (Exception e)
			{
				this.HandleError(commandText, e);
			}
			return null;
		}

		public virtual void HandleError(string command, Exception error)
		{
			this.OnError(error);
			return;
		}

		protected virtual void OnError(Exception error)
		{
			Log.Error(error);
			return;
		}

		public void RegisterAssembly(Assembly assembly)
		{
			Type entityClass;
			IEnumerator<Type> e;

			// Enumerates the assembly's classes carrying CommandMethodAttributeType; each one is
			// registered as a static library with no instance.
			e = PelvedorForms.RetrieveAttributedClasses(assembly, this.CommandMethodAttributeType, true).GetEnumerator();
			while (e.MoveNext())
			{
				entityClass = e.Current;
				this.RegisterCommandLibrary(entityClass);
			}
			// Disposed by hand because the loop uses MoveNext directly rather than foreach; an
			// exception thrown during registration skips this call.
			e.Dispose();
			return;
		}

		/// <summary>
		/// Registers a library by type alone, leaving Instance unset. Dictionary.Add throws
		/// ArgumentException if the same type name is already present.
		/// </summary>
		public void RegisterCommandLibrary(Type commandLibraryType)
		{
			lock (this.synchronizationToken)
			{
				Dictionary<string, CommandMethodLibraryInstance> registeredInstances = this.commandMethodLibraries;
				CommandMethodLibraryInstance result = new CommandMethodLibraryInstance { Type = commandLibraryType };
				CommandMethodLibraryInstance.GetCommandsForInstance(commandLibraryType, this.CommandMethodAttributeType, result);
				registeredInstances.Add(commandLibraryType.ToString(), result);
			}
			return;
		}

		/// <summary>
		/// Same as RegisterCommandLibrary, but keeps the given object as the library instance. The
		/// cast throws InvalidCastException unless the object implements ICommandMethodLibrary, and
		/// a null instance throws at GetType before the lock is taken.
		/// </summary>
		public void RegisterCommandLibraryInstance(object instance)
		{
			Type commandLibraryType;

			commandLibraryType = instance.GetType();
			lock (this.synchronizationToken)
			{
				Dictionary<string, CommandMethodLibraryInstance> registeredInstances = this.commandMethodLibraries;
				CommandMethodLibraryInstance result = new CommandMethodLibraryInstance
				{
					Instance = (ICommandMethodLibrary) instance,
					Type = commandLibraryType
				};
				CommandMethodLibraryInstance.GetCommandsForInstance(commandLibraryType, this.CommandMethodAttributeType, result);
				registeredInstances.Add(commandLibraryType.ToString(), result);
			}
			return;
		}

		protected partial class CommandMethodLibraryInstance
		{
			private ICommandMethodLibrary instance;

			private ReadOnlyCollection<CommandMethodInfo> commands;

			internal ICommandMethodLibrary Instance
			{
				set
				{
					this.instance = value;
					return;
				}
			}

			internal Type Type { get; set; }

			/// <summary>
			/// The library's instance; a library registered by type alone gets one on first use,
			/// initialised once.
			/// </summary>
			internal ICommandMethodLibrary GetInstance()
			{
				if (this.instance == null && this.Type != null && !this.Type.IsAbstract)
				{
					this.instance = (ICommandMethodLibrary) Activator.CreateInstance(this.Type, true);
					this.instance.Initialize();
				}
				return this.instance;
			}

			internal bool IsNamed(string name)
			{
				if (this.Type != null && string.Equals(this.Type.Name, name, StringComparison.OrdinalIgnoreCase))
					return true;
				ICommandMethodLibrary library = this.instance;
				return library != null && string.Equals(library.Name, name, StringComparison.OrdinalIgnoreCase);
			}

			internal bool HasCommand(string name, int count)
			{
				if (this.commands == null)
					return false;
				foreach (CommandMethodInfo command in this.commands)
				{
					if (command.Accepts(name, count))
						return true;
				}
				return false;
			}

			internal ReadOnlyCollection<CommandMethodInfo> Commands
			{
				set
				{
					this.commands = value;
					return;
				}
			}

			internal CommandMethodLibraryInstance()
			{
				return;
			}

			/// <summary>
			/// Collects the methods of commandLibraryType that carry commandMethodAttributeType,
			/// bound to result's instance, into result.Commands.
			/// </summary>
			internal static void GetCommandsForInstance(Type commandLibraryType, Type commandMethodAttributeType, CommandMethodLibraryInstance result)
			{
				List<CommandMethodInfo> commands = new List<CommandMethodInfo>();
				foreach (MethodInfo method in commandLibraryType.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (method.IsDefined(commandMethodAttributeType, true) || method.IsDefined(typeof(PelvedorMethodAttribute), true) || method.IsDefined(typeof(ScriptMethodAttribute), true))
					{
						commands.Add(new CommandMethodInfo(method, result.instance, method.GetParameters()));
					}
				}
				result.Commands = commands.AsReadOnly();
				return;
			}
		}

		/// <summary>
		/// A struct, so copies do not share state; the Convertors list is created lazily on the
		/// copy that first reads it.
		/// </summary>
		internal struct CommandMethodInfo
		{
			private ICommandMethodLibrary instance;

			private MethodInfo method;

			private ReadOnlyCollection<ParameterInfo> parameters;

			private List<Func<object, object>> convertors;

			public ICommandMethodLibrary Instance
			{
				get
				{
					return this.instance;
				}
				private set
				{
					this.instance = value;
					return;
				}
			}

			internal MethodInfo Method
			{
				get
				{
					return this.method;
				}
				set
				{
					this.method = value;
					return;
				}
			}

			internal ReadOnlyCollection<ParameterInfo> Parameters
			{
				set
				{
					this.parameters = value;
					return;
				}
			}

			internal List<Func<object, object>> Convertors
			{
				get
				{
					// Created on first access so that default-constructed values still return a
					// usable list.
					if ((this.convertors == null))
					{
						this.convertors = new List<Func<object, object>>();
					}
					return this.convertors;
				}
			}

			/// <summary>
			/// Whether the command is called by the name and takes count arguments (the rest optional).
			/// </summary>
			internal bool Accepts(string name, int count)
			{
				if (this.method == null || this.parameters.Count < count)
					return false;
				for (int i = count; i < this.parameters.Count; i++)
				{
					if (!this.parameters[i].IsOptional)
						return false;
				}
				foreach (string commandName in CommandNames(this.method))
				{
					if (string.Equals(commandName, name, StringComparison.OrdinalIgnoreCase))
						return true;
				}
				return false;
			}

			internal CommandMethodInfo(MethodInfo method, ICommandMethodLibrary instance, params ParameterInfo[] parameters) : this()
			{
				this.method = method;
				this.instance = instance;
				// A read-only wrapper over the params array, so callers cannot change the
				// parameter list after construction.
				this.parameters = Array.AsReadOnly<ParameterInfo>(parameters);
				return;
			}
		}

		[DebuggerDisplay("{CommandName}({Parameters})")]
		internal partial class Command : IExpression
		{
			private CommandHandler handler;

			private string commandName;

			private List<IExpression> parameters;

			private List<CommandMethodInfo> suitableMethods;

			internal CommandHandler Handler
			{
				set
				{
					this.handler = value;
					return;
				}
			}

			internal string CommandName
			{
				set
				{
					this.commandName = value;
					return;
				}
			}

			internal List<IExpression> Parameters
			{
				set
				{
					this.parameters = value;
					return;
				}
			}

			internal List<CommandMethodInfo> SuitableMethods
			{
				set
				{
					this.suitableMethods = value;
					return;
				}
			}

			public Command() : base()
			{
				return;
			}

			/// <summary>
			/// Reads a command such as "Name([arg],[arg])" or "Library.Name([arg])"; the "AM:" prefix
			/// may be left on. Each argument between brackets is an expression of its own (a value,
			/// a {data:...} template or a nested "AM:" command).
			/// </summary>
			internal static Command Parse(CommandHandler handler, string text, ControlResolver controlResolver = null)
			{
				if (text == null)
					throw new ArgumentNullException(nameof(text));
				text = text.Trim();
				if (text.StartsWith(CommandSignature, StringComparison.OrdinalIgnoreCase))
					text = text.Substring(CommandSignature.Length).Trim();
				var open = text.IndexOf('(');
				if (open <= 0 || !text.EndsWith(")", StringComparison.Ordinal))
					throw new FormatException("Not a command: '" + text + "'");
				var command = new Command
				{
					Handler = handler,
					CommandName = text.Substring(0, open).Trim(),
					Parameters = new List<IExpression>()
				};
				command.controlResolver = controlResolver;
				foreach (var argument in SplitArguments(text.Substring(open + 1, text.Length - open - 2)))
					command.parameters.Add(ParseArgument(argument));
				return command;
			}

			/// <summary>
			/// The texts between the top-level brackets of "[a],[b]"; a list without brackets is split
			/// on its commas.
			/// </summary>
			internal static List<string> SplitArguments(string list)
			{
				var arguments = new List<string>();
				if (string.IsNullOrWhiteSpace(list))
					return arguments;
				if (list.TrimStart().StartsWith("[", StringComparison.Ordinal))
				{
					int depth = 0, start = -1;
					for (int i = 0; i < list.Length; i++)
					{
						if (list[i] == '[' && depth++ == 0)
							start = i + 1;
						else if (list[i] == ']' && --depth == 0)
							arguments.Add(list.Substring(start, i - start));
					}
					if (depth != 0)
						throw new FormatException("Unbalanced brackets in '" + list + "'");
					return arguments;
				}
				foreach (var argument in list.Split(','))
					arguments.Add(argument);
				return arguments;
			}

			private ControlResolver controlResolver;

			public object Evaluate(object context)
			{
				return this.Invoke(context);
			}

			/// <summary>
			/// Evaluates the arguments in the context, then calls the first command of the name that
			/// takes them. An unknown command throws MissingMethodException.
			/// </summary>
			internal object Invoke(object context = null)
			{
				var args = new List<object>();
				foreach (var parameter in this.parameters)
				{
					var value = parameter.Evaluate(context);
					// An argument that names a control is passed as that control.
					var control = this.controlResolver != null && value is string ? this.controlResolver((string)value) : null;
					args.Add(control ?? value);
				}

				var name = this.commandName;
				object target;
				var dot = name.LastIndexOf('.');
				if (dot > 0)
				{
					target = this.handler.GetObject(name.Substring(0, dot));
					name = name.Substring(dot + 1);
				}
				else
				{
					target = this.handler.FindLibrary(name, args.Count);
				}
				var method = target == null ? null : FindCommandMethod(target.GetType(), name, args);
				if (method == null)
					throw new MissingMethodException(string.Format("The command '{0}' with {1} argument(s) is unknown.", this.commandName, args.Count));

				var parameters = method.GetParameters();
				var values = new object[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
					values[i] = i < args.Count ? ConvertArgument(args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
				return method.Invoke(target, values);
			}
		}

		/// <summary>
		/// The method of the type called by the name (its own or an attribute's) that takes the
		/// arguments: the one whose parameters take the values as they are first, else the first
		/// that takes their number.
		/// </summary>
		internal static MethodInfo FindCommandMethod(Type type, string name, IList<object> args)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			MethodInfo fallback = null;
			foreach (var method in type.GetMethods(flags))
			{
				var info = new CommandMethodInfo(method, null, method.GetParameters());
				if (!info.Accepts(name, args.Count))
					continue;
				var parameters = method.GetParameters();
				var exact = true;
				for (int i = 0; i < args.Count && exact; i++)
					exact = args[i] == null ? !parameters[i].ParameterType.IsValueType : parameters[i].ParameterType.IsInstanceOfType(args[i]);
				if (exact)
					return method;
				if (fallback == null)
					fallback = method;
			}
			return fallback;
		}

		/// <summary>
		/// The first item of the installed application that matches, or null.
		/// </summary>
		internal static ApplicationItem FindApplicationItem(Predicate<ApplicationItem> match)
		{
			var app = Services.ContextService.Context.GetApplicationOrNull();
			// Reading the pages loads the definition, which fills Items.
			if (app == null || app.Pages == null || app.Items == null)
				return null;
			return app.Items.Find(match);
		}

		/// <summary>
		/// The value as the parameter type: a text or Guid names an application item by its id or
		/// name; texts become Guids, enums and numbers.
		/// </summary>
		internal static object ConvertArgument(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(string))
				return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			if (type == typeof(ApplicationItem))
			{
				var text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
				Guid id;
				var isId = Guid.TryParse(text, out id);
				var item = FindApplicationItem(i => isId ? i.Id == id : string.Equals(i.Name, text, StringComparison.OrdinalIgnoreCase));
				if (item == null)
					throw new ArgumentException("No application item '" + text + "'");
				return item;
			}
			if (type == typeof(Guid))
				return Guid.Parse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
			if (type.IsEnum)
				return Enum.Parse(type, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), true);
			return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
