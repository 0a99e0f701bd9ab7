namespace Pelvedor
{
	/// <summary>
	/// A screen that shows cached items, in a mode of its own.
	/// </summary>
	internal interface IViewContainer
	{
		CacheComponentMode Mode { get; }
	}
}
