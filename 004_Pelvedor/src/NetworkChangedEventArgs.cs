/*
 * Reports a connectivity change: whether the device is online and, if known, the kind of network.
 */
using System;

namespace Pelvedor
{
	internal sealed class NetworkChangedEventArgs : EventArgs
	{
		public bool IsOnline { get; private set; }
		public NetworkType Type { get; private set; }

		public NetworkChangedEventArgs(bool isOnline, NetworkType type = NetworkType.Unknown)
		{
			IsOnline = isOnline;
			Type = type;
		}
	}
}
