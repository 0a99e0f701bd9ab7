using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Results that another screen gave back for a data source, waiting until its screen opens again.
	/// </summary>
	internal class ActivityResults
	{
		internal static ActivityResults Instance { get; } = new ActivityResults ();

		internal static bool IsPad {
			get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad; }
		}

		readonly Dictionary<object, object> pending = new Dictionary<object, object> ();

		internal void Add (object dataSource, object result)
		{
			if (dataSource != null)
				pending [dataSource] = result;
		}

		/// <summary>
		/// Gives the storage the result waiting for the data source; false when none waits.
		/// </summary>
		internal bool ApplyResolve (object dataSource, StorageObject storage)
		{
			object result;
			if (dataSource == null || !pending.TryGetValue (dataSource, out result))
				return false;
			pending.Remove (dataSource);
			storage.Result = result;
			return true;
		}
	}
}
