namespace Pelvedor
{
	/// <summary>
	/// How an info bar shows its lines: as one label, or as pages to swipe through.
	/// </summary>
	internal enum TickerTypes
	{
		Label,
		WithPages
	}
}
