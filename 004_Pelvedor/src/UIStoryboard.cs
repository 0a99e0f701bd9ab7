using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The controller types the app's storyboard can make, registered by the widgets that use them.
	/// </summary>
	internal static class UIStoryboard
	{
		internal static readonly List<Type> AllControllers = new List<Type>();
	}
}
