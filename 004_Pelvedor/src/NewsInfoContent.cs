namespace Pelvedor
{
	/// <summary>
	/// The content of a news info item: the item whose page it shows.
	/// </summary>
	internal class NewsInfoContent
	{
		internal ApplicationItem Content { get; set; }
	}
}
