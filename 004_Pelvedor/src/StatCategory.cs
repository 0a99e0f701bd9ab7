namespace Pelvedor
{
	/// <summary>
	/// The kinds of events the analytics records.
	/// </summary>
	enum StatCategory
	{
		ExitApp
	}
}
