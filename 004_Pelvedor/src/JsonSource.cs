using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The app definition's templates of the pages a screen opens from its rows (its sub-views).
	/// </summary>
	internal class JsonSource
	{
		internal static JsonSource Current { get; } = new JsonSource ();

		/// <summary>
		/// The page templates; a page opened from a row copies the first.
		/// </summary>
		internal List<ApplicationItem> JsonItemSubViews { get; } = new List<ApplicationItem> { new ApplicationItem { Widget = "TwitterTimeLine" } };
	}
}
