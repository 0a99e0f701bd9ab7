using System;

namespace Pelvedor.DataModel
{
	internal partial class AMCustomPropertyItem
	{
		/// <summary>
		/// The property's id in translation tables: its item's id and its key.
		/// </summary>
		public string Id
		{
			get { return _applicationItemId.ToString("N") + "_" + _key; }
		}

		/// <summary>
		/// The display name and description of the property; both are translated with it.
		/// </summary>
		public string Name { get; set; }

		public string Description { get; set; }
	}
}
