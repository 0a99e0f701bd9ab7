namespace Pelvedor.DataModel
{
	/// <summary>
	/// Data types of input parameters that the runtime fills itself.
	/// </summary>
	internal static class PropertyKeys
	{
		/// <summary>
		/// The parameter takes the id of the content item in front.
		/// </summary>
		internal const string PropertyKeyContentId = "ContentId";
	}
}
