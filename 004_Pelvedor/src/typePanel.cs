namespace Pelvedor
{
	/// <summary>
	/// The kinds of notice an InfoPanel shows.
	/// </summary>
	internal enum typePanel
	{
		Info,
		ConnectionError
	}
}
