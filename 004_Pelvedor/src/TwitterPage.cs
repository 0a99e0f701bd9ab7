namespace Pelvedor
{
	/// <summary>
	/// The Twitter module's page.
	/// </summary>
	internal static class TwitterPage
	{
		/// <summary>
		/// The Twitter page's kept settings: the user name of the device account picked for it.
		/// </summary>
		internal class SerializedTwitter
		{
			internal string LinkedAccountName { get; set; }
		}
	}
}
