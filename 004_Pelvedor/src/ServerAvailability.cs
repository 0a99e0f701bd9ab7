using System;

namespace Pelvedor
{
	/// <summary>
	/// Tells when the server can be reached again: each time the device comes online.
	/// </summary>
	internal class ServerAvailability
	{
		internal static readonly ServerAvailability Instance = new ServerAvailability();

		ServerAvailability()
		{
			NetworkManager.NetworkChanged += isOnline =>
			{
				if (isOnline)
					ServerBecameAvailable?.Invoke(this, EventArgs.Empty);
			};
		}

		internal event EventHandler ServerBecameAvailable;
	}
}
