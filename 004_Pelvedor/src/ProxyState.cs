namespace Pelvedor
{
	/// <summary>
	/// Whether the image of a proxy (UIImageProxy) is still loading or has loaded.
	/// </summary>
	internal enum ProxyState
	{
		Loading,
		Loaded
	}
}
