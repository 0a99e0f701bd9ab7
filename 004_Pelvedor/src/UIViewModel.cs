using System;
using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// What a screen asks to be presented: the item to open, or a factory that gives the controller
	/// itself, with the arguments the next screen reads back.
	/// </summary>
	internal class UIViewModel
	{
		internal ApplicationItem ApplicationItem { get; set; }

		internal Func<UINavigationController, UIViewController> ControllerFactory { get; set; }

		internal bool AnimatePresentation { get; set; }

		internal Dictionary<string, object> Arguments { get; } = new Dictionary<string, object>();

		internal void AddArgument(string name, object value)
		{
			Arguments[name] = value;
		}
	}
}
