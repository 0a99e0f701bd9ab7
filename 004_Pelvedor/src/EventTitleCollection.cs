namespace Pelvedor
{
	/// <summary>
	/// The titles of the analytics events of one category.
	/// </summary>
	internal class EventTitleCollection
	{
		internal string CatId { get; set; }
	}
}
