using System;

namespace Pelvedor
{
	/// <summary>
	/// A container that can hide the views above the screen it hosts; the action runs once they
	/// are hidden, told whether anything was hidden.
	/// </summary>
	internal interface IAMHideableDescendent
	{
		void HideAncendents (Action<bool> completed);
	}
}
