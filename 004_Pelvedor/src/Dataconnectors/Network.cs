namespace Pelvedor.Dataconnectors
{
	/// <summary>
	/// The social networks whose data the connectors read.
	/// </summary>
	internal enum Network
	{
		Facebook,
		Instagram,
	}
}
