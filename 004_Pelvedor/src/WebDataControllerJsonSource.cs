namespace Pelvedor
{
	/// <summary>
	/// The app-definition source of a page fed from a web address.
	/// </summary>
	internal static class WebDataControllerJsonSource
	{
		/// <summary>
		/// A source for the page of the identifier, reading the address.
		/// </summary>
		internal static JsonSource Generator (string url, string identifier, string operandMaximum, string [] arguments)
		{
			var source = new JsonSource ();
			source.JsonOptions ["Url"] = url;
			source.JsonOptions ["Identifier"] = identifier;
			return source;
		}
	}
}
