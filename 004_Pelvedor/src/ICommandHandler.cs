using System;
using System.Reflection;

namespace Pelvedor
{
	/// <summary>
	/// Runs named commands against the methods of registered command libraries.
	/// </summary>
	internal interface ICommandHandler
	{
		void HandleError(string command, Exception error);

		void RegisterAssembly(Assembly assembly);

		void RegisterCommandLibrary(Type commandLibraryType);
	}
}
