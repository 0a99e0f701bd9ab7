using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The rows a campaign request gave, by group (campaign type).
	/// </summary>
	internal class CampaignCMSListContentRequestResult<T>
	{
		internal Dictionary<object, List<T>> Groups { get; } = new Dictionary<object, List<T>>();
	}
}
