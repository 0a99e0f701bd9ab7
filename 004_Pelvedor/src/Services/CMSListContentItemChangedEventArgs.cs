/*
 * Carries the CMS list content item before and after a change, as the old and new instances.
 */
using System;

namespace Pelvedor.Services
{
    internal class CMSListContentItemChangedEventArgs : EventArgs
    {
        internal CMSListContent OldCMSListContentItem { get; private set; }

        internal CMSListContent NewCMSListContentItem { get; private set; }

		public CMSListContentItemChangedEventArgs(CMSListContent oldCMSListContentItem, CMSListContent newCMSListContentItem)
		{
			OldCMSListContentItem = oldCMSListContentItem;
			NewCMSListContentItem = newCMSListContentItem;
		}
    }
}
