using System;
using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The arguments a logic action is run with, by kind: each a name and the function that gives its value.
	/// </summary>
	internal class Options
	{
		internal KeyValuePair<string, Func<double>>[] NumericArgs { get; set; }
		internal KeyValuePair<string, Func<string>>[] StringArgs { get; set; }
		internal KeyValuePair<string, Func<bool>>[] BoolArgs { get; set; }
		internal KeyValuePair<string, Func<DateTime>>[] DateArgs { get; set; }
		internal KeyValuePair<string, Func<UIImage>>[] ImageArgs { get; set; }
	}
}
