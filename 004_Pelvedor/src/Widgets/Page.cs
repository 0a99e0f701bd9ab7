namespace Pelvedor.Widgets
{
	/// <summary>
	/// A row of a photo grid that stands for a page of the app (the item it belongs to): the
	/// page's image and its lock.
	/// </summary>
	internal class Page : CMSListContent
	{
		/// <summary>
		/// The image of the page: the row's Image field.
		/// </summary>
		public string Image
		{
			get { return this["Image"] as string; }
		}

		/// <summary>
		/// The lock of the page's item; null when it has none.
		/// </summary>
		internal DataModel.ContentLock ContentLock
		{
			get { return ParentCMSItem != null ? ParentCMSItem.ContentLock : null; }
		}
	}
}
