namespace Pelvedor.DataModel
{
	/// <summary>
	/// An action of the data model on a CMS row; its content holds the row.
	/// </summary>
	internal class DMActionBase : AMObject
	{
		internal DMContent CMSContent { get; set; }
	}
}
