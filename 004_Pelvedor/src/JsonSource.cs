using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The app definition's templates of the pages a screen opens from its rows (its sub-views).
	/// </summary>
	internal class JsonSource
	{
		internal static JsonSource Current { get; } = new JsonSource ();

		internal JsonSource ()
		{
		}

		/// <summary>
		/// The source of the item: its options are the item's own settings of those names.
		/// </summary>
		internal JsonSource (ApplicationItem item)
		{
			JsonOptions ["ModusOperandi"] = item ["ModusOperandi"] ?? "";
		}

		/// <summary>
		/// The source's options by name (e.g. ModusOperandi, the kind of list a screen shows).
		/// </summary>
		internal Dictionary<string, string> JsonOptions { get; } = new Dictionary<string, string> ();

		/// <summary>
		/// The page templates; a page opened from a row copies the first.
		/// </summary>
		internal List<ApplicationItem> JsonItemSubViews { get; } = new List<ApplicationItem> { new ApplicationItem { Widget = "TwitterTimeLine" } };
	}
}
