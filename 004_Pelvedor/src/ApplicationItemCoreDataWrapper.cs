using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The store of the content kept on the device.
	/// </summary>
	internal class ApplicationItemCoreDataWrapper : CMSListContent
	{
		/// <summary>
		/// Writes the kept objects to the device's store.
		/// </summary>
		internal void SaveObjectsToPersist()
		{
			using (StorageStack.ForWriting())
			{
			}
		}

		/// <summary>
		/// The stored content item as the application item it belongs to.
		/// </summary>
		public static implicit operator ApplicationItem(ApplicationItemCoreDataWrapper wrapper)
		{
			return wrapper == null ? null : wrapper.ParentCMSItem;
		}
	}
}
