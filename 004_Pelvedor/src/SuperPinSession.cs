using System;

namespace Pelvedor
{
	/// <summary>
	/// Whether the user is inside a session opened with a pincode.
	/// </summary>
	internal static class SuperPinSession
	{
		internal static bool InPincodeSession { get; set; }
	}
}
