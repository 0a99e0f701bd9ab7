using System.Net.NetworkInformation;

namespace Pelvedor
{
	internal static class Network
	{
		/// <summary>
		/// Default host and port, port 80 being plain HTTP; reachable starts false.
		/// </summary>
		public const string DEFAULT_HOST = "google.com";
		public const int DEFAULT_PORT = 80;

		private static bool reachable = false;
		private static long lastCheck;

		/// <summary>
		/// The network an authentication failure of the Instagram connector names.
		/// </summary>
		internal static readonly Dataconnectors.Network Instagram = Dataconnectors.Network.Instagram;
	}
}
