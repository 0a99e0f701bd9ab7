namespace Pelvedor
{
	/// <summary>
	/// Something that does its work through a network request given to it.
	/// </summary>
	internal interface INetworkRequest
	{
		NetworkRequest Request { set; }
	}
}
