namespace Pelvedor
{
	/// <summary>
	/// A cached item that follows the mode of the screen showing it.
	/// </summary>
	internal class CacheBaseModeAware
	{
		internal CacheComponentMode Mode { get; set; }
	}
}
