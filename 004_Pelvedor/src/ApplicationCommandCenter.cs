using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Runs the app's work on its main thread.
	/// </summary>
	internal class ApplicationCommandCenter
	{
		/// <summary>
		/// Runs the work with the state on the main thread.
		/// </summary>
		internal void InvokeOnMainThreadWithComplation (Action<object> work, object state)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread (() => work (state));
		}
	}
}
