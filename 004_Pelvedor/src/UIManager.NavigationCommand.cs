/*
 * Holds one navigation request: a destination id and two force flags.
 */
using System;
using UIKit;

namespace Pelvedor
{
	internal static partial class UIManager
	{
		#region Private Classes

		struct NavigationCommand
		{
			/// <summary>
			/// The getters are private, so the values can only be read inside the struct.
			/// </summary>
			internal Guid Destination { private get; set; }
			internal bool Force { private get; set; }
			internal bool ForceAndRebuild { private get; set; }
		}

		#endregion

	}
}
