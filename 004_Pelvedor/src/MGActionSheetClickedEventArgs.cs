using System;

namespace Pelvedor
{
	/// <summary>
	/// The index of the button tapped on an MGActionSheet.
	/// </summary>
	internal class MGActionSheetClickedEventArgs : EventArgs
	{
		internal MGActionSheetClickedEventArgs(int actionIndex)
		{
			ActionIndex = actionIndex;
		}

		internal int ActionIndex { get; private set; }
	}
}
