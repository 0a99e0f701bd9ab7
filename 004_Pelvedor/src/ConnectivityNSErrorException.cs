using System;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// A request that failed for want of a connection, with the error it got.
	/// </summary>
	internal class ConnectivityNSErrorException : Exception
	{
		internal ConnectivityNSErrorException (NSError error) : base (error?.LocalizedDescription)
		{
			Error = error;
		}

		internal NSError Error { get; }
	}
}
