using System;

namespace Pelvedor
{
	/// <summary>
	/// What a loaded menu is given: its arguments for the screen of a type.
	/// </summary>
	internal class MenuContext
	{
		internal Func<Type, object> MenuArguments { get; set; }
	}
}
