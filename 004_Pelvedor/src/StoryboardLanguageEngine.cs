namespace Pelvedor
{
	/// <summary>
	/// The placeholders of the story's language: an item's value written as the language reads it.
	/// </summary>
	internal static class StoryboardLanguageEngine
	{
		/// <summary>
		/// The placeholder of the item with the value ("ERROR:Canceled"); the default when the value is empty.
		/// </summary>
		internal static string ItemPlaceholderValue(string item, string value, string defaultValue)
		{
			return string.IsNullOrEmpty(value) ? defaultValue : item + ":" + value;
		}
	}
}
