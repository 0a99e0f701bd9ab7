using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The app's screen as a whole: the work to run when its layout is forced.
	/// </summary>
	internal class ApplicationView
	{
		internal static ApplicationView Current { get; } = new ApplicationView ();

		internal List<Action> ForceApplicationLayout { get; } = new List<Action> ();
	}
}
