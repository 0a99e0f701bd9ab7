using System;

namespace Pelvedor.Services
{
    internal class ApplicationItemChangedEventArgs : EventArgs
    {
        internal ApplicationItem OldApplicationItem { get; private set; }

        internal ApplicationItem NewApplicationItem { get; private set; }

        /// <summary>
        /// A fresh empty store is created per event so handlers can add arguments for the new item.
        /// </summary>
        internal ArgumentStore Arguments { get; private set; }

        /// <summary>
        /// The version the change is recorded under; 0 for the first showing of the new item.
        /// </summary>
        internal int Version { get; set; }

        /// <summary>
        /// The name of the property of the item that changed; null when the item as a whole changed.
        /// </summary>
        internal string PropertyName { get; set; }

		public ApplicationItemChangedEventArgs(ApplicationItem oldApplicationItem, ApplicationItem newApplicationItem)
		{
			OldApplicationItem = oldApplicationItem;
			NewApplicationItem = newApplicationItem;
            
			//Prepare container to store arguments...
			Arguments = new ArgumentStore();
		}
    }
}
