using System;

namespace Pelvedor.Widgets.Appointments
{
	/// <summary>
	/// A web call that did not complete; ConnectionState says whether the user cancelled it.
	/// </summary>
	internal class WebException : Exception
	{
		internal enum ConnectionStateType
		{
			Failed,
			Cancelled
		}

		internal ConnectionStateType ConnectionState { get; set; }

		internal WebException(string message, ConnectionStateType connectionState) : base(message)
		{
			ConnectionState = connectionState;
		}
	}
}
