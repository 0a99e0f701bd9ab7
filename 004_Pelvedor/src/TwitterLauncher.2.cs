namespace Pelvedor
{
	partial class TwitterLauncher
	{
		/// <summary>
		/// True when the launcher shows as a row of its container's list, false as an icon.
		/// </summary>
		internal bool ShowsAsList { get; private set; }

		/// <summary>
		/// Shows the launcher as its container shows its entries: as a list row or as an icon.
		/// </summary>
		internal void RedesignIcon (bool asList)
		{
			ShowsAsList = asList;
		}
	}
}
