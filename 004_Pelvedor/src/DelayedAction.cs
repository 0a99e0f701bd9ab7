using System;

namespace Pelvedor
{
	/// <summary>
	/// What comes with a gesture's end that is acted on once the view has settled.
	/// </summary>
	internal class DelayedAction : EventArgs
	{
	}
}
