using System;

namespace Pelvedor.Scripting.Internals
{
	/// <summary>
	/// A script called a function that no command offers under that name and those arguments.
	/// </summary>
	public class MethodNotFoundException : Exception
	{
	}
}
