namespace Pelvedor
{
	/// <summary>
	/// The names of the app's images the screens build their buttons from.
	/// </summary>
	static class ResourceKeys
	{
		internal const string PrevImage = "Images/prev.png";
		internal const string NextImage = "Images/next.png";
		internal const string EmptyImage = "Images/empty.png";
	}
}
