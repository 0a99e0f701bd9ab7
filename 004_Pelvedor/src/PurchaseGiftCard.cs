using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The purchase under a checkout item: which paid features it holds.
	/// </summary>
	internal class PurchaseGiftCard : ApplicationItem
	{
		internal bool WhiteLabelingActive
		{
			get { return this["WhiteLabeling"] == "true"; }
		}

		/// <summary>
		/// The account settings bought with the purchase.
		/// </summary>
		internal CommandSaveV2 CommandSaveV2
		{
			get { return Children?.OfType<CommandSaveV2>().FirstOrDefault(); }
		}
	}
}
