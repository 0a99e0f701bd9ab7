namespace Pelvedor
{
	/// <summary>
	/// The buttons an item's screen shows in its navigation bar: each is the name of the item it
	/// opens, from the item's properties LeftNavigationButton and RightNavigationButton.
	/// </summary>
	internal class ApplicationItemNavigationBar
	{
		readonly ApplicationItem item;

		internal ApplicationItemNavigationBar(ApplicationItem item)
		{
			this.item = item;
		}

		internal string LeftNavigationButton
		{
			get { return item["LeftNavigationButton"]; }
		}

		internal string RightNavigationButton
		{
			get { return item["RightNavigationButton"]; }
		}
	}
}
