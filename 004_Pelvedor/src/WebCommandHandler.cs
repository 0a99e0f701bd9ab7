using System;
using System.Collections.Generic;
using System.Reflection;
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
			}
		}

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string Key
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Two ways to build a handler: from a type whose methods act as the command library, or
		/// from a Guid.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WebCommandHandler(Type methodLibrary)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WebCommandHandler(Guid id)
		{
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
		}

		/// <summary>
		/// Fills prms from the command's string parameters, guided by the target method's
		/// ParameterInfo list. The i argument is an index into those lists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ConvertToParameters(Command command, List<ParameterInfo> parameters, object[] prms, int i)
		{
		}

		public Type CommandMethodAttributeType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterAssembly(Assembly assembly)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterCommandLibrary(Type commandLibraryType)
		{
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
				}
			}

			internal List<string> Parameters
			{
				[MethodImpl(MethodImplOptions.NoInlining)]set
				{
				}
			}

			internal CommandState State
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}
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
