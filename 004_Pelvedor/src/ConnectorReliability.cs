namespace Pelvedor
{
	/// <summary>
	/// How far a connector's data can be relied on when the network fails.
	/// </summary>
	internal enum ConnectorReliability
	{
		None
	}
}
