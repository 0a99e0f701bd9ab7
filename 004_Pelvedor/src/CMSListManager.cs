namespace Pelvedor
{
	/// <summary>
	/// The app's CMS lists, read through the data manager.
	/// </summary>
	internal class CMSListManager
	{
		internal static CMSListManager Instance { get; } = new CMSListManager ();

		internal CMSList GetList (ApplicationItem item)
		{
			return DataManager.Instance.GetCMSList (item);
		}
	}
}
