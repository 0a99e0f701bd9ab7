namespace Pelvedor
{
	/// <summary>
	/// A value of a template for one platform ("Universal" for all of them), under its key.
	/// </summary>
	internal class Content : CMSContent
	{
		public Content(string platform, string key, object value)
		{
			Platform = platform;
			Key = key;
			Value = value;
		}

		internal string Platform { get; }

		internal string Key { get; }

		internal object Value { get; }
	}
}
