namespace Pelvedor
{
	/// <summary>
	/// A text of the app's language with places ({0}, {1}, ...) for values.
	/// </summary>
	internal class LinkingText
	{
		readonly string id;

		internal LinkingText(string id)
		{
			this.id = id;
		}

		internal string Resolve(params object[] values)
		{
			return string.Format(Services.IOS.LocalizedStrings.Instance.GetString(id), values);
		}
	}
}
