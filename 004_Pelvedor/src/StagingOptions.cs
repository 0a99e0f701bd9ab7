using System;

using Pelvedor.Widgets.DataList;

namespace Pelvedor
{
	/// <summary>
	/// How the screens an item opens are shown, from the item's StageDirection property (Push
	/// unless it says Modal).
	/// </summary>
	internal class StagingOptions
	{
		internal StagingOptions (ApplicationItem item)
		{
			AnimationType direction;
			StageDirection = item != null && Enum.TryParse (item["StageDirection"], true, out direction) ? direction : AnimationType.Push;
		}

		internal AnimationType StageDirection { get; private set; }
	}
}
