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
		/// The object the control resolver knows by this name; null when there is no resolver or
		/// it knows none.
		/// </summary>
		public object GetObject(string name)
		{
			ControlResolver resolver = this.controlResolver;
			if (resolver == null)
			{
				return null;
			}
			return resolver(name);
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
				CommandMethodLibraryInstance result = new CommandMethodLibraryInstance();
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
					Instance = (ICommandMethodLibrary) instance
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
					if (method.IsDefined(commandMethodAttributeType, true))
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
		}
	}
}
