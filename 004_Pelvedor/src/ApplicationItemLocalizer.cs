namespace Pelvedor
{
	/// <summary>
	/// Gives the values of items' properties in the app's language.
	/// </summary>
	internal class ApplicationItemLocalizer
	{
		/// <summary>
		/// The item's property of the name, as the app's texts translate it (the value itself when
		/// they have no text for it); null when the item has no such property.
		/// </summary>
		internal string TranslatePropertyValue(ApplicationItem item, string propertyName)
		{
			var value = item[propertyName];
			return value == null ? null : Services.IOS.LocalizedStrings.BT(value);
		}
	}
}
