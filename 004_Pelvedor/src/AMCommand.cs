namespace Pelvedor
{
	/// <summary>
	/// A command posted to AMaster (see AMaster.Post).
	/// </summary>
	enum AMCommand
	{
		ShowItemDetail
	}
}
