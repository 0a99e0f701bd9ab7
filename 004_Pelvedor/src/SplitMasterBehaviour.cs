namespace Pelvedor
{
	/// <summary>
	/// How a menu shown beside a split master treats that master when it switches pages: not at
	/// all, by updating the master in place, or by showing the master instead of the page.
	/// </summary>
	internal enum SplitMasterBehaviour
	{
		None,
		DoMasterUpdate,
		ShowMaster
	}
}
