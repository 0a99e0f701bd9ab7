namespace Pelvedor
{
	/// <summary>
	/// The display ids under which connectors register by the kind of data they read; a live
	/// connector (read from the network each time) registers as the default display.
	/// </summary>
	internal static class DALConnectorType
	{
		internal const int Live = 0;
	}
}
