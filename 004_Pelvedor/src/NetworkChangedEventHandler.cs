namespace Pelvedor
{
	/// <summary>
	/// Tells that the network came up (true) or went away (false).
	/// </summary>
	internal delegate void NetworkChangedEventHandler(bool isOnline);
}
