namespace Pelvedor.New
{
	/// <summary>
	/// Names of the fields and settings the New widgets read from an item or a row.
	/// </summary>
	static class ElementKeys
	{
		internal const string DatafieldInformatie = "Informatie";
		internal const string DatafieldUrl = "Url";
		internal const string CtrlJslinktype = "jslinktype";
		internal const string CtrlCategories = "categories";
		internal const string CtrlShowsearchbox = "showsearchbox";
	}
}
