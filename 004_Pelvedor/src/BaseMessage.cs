using System;

namespace Pelvedor
{
	/// <summary>
	/// App-wide messages every screen may follow.
	/// </summary>
	internal class BaseMessage
	{
		/// <summary>
		/// Raised when a screen transition starts or ends.
		/// </summary>
		internal event EventHandler TransitionChanged;
	}
}
