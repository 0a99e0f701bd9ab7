using System;

namespace Pelvedor
{
	/// <summary>
	/// A network refused a data call because the user has not signed in to it (or the token has
	/// run out); the data source asks for sign-in and updates again.
	/// </summary>
	internal class DataConnectorAuthenticationNeededException : Exception
	{
		public DataConnectorAuthenticationNeededException(Dataconnectors.Network network, string message, Exception innerException = null)
			: base(message, innerException)
		{
			Network = network;
		}

		/// <summary>
		/// The network that wants the user to sign in.
		/// </summary>
		internal Dataconnectors.Network Network { get; private set; }
	}
}
