namespace Pelvedor
{
	/// <summary>
	/// A list of items that keeps its filter as the CMS writes it.
	/// </summary>
	internal class SLItemsList : CMSList
	{
		internal string Filter { get; set; }
	}
}
