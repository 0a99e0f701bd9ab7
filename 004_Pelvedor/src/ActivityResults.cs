using System;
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
		internal bool ApplyResolve (object dataSource, ApplicationItemStorage storage)
		{
			object result;
			if (dataSource == null || !pending.TryGetValue (dataSource, out result))
				return false;
			pending.Remove (dataSource);
			storage.Result = result;
			return true;
		}

		/// <summary>
		/// The screen of the item's widget (a registered widget name, else a controller class of
		/// the app), given the item; it shows the item's row when it steps through rows.
		/// </summary>
		internal static object InstantiateWidget(ApplicationItem item)
		{
			var type = Widget.GetViewType(item.Widget) ?? typeof(ActivityResults).Assembly.GetType("Pelvedor." + item.Widget);
			if (type == null)
				throw new InvalidOperationException("No screen for the widget " + item.Widget);
			var widget = (WidgetBase)Activator.CreateInstance(type);
			widget.ApplicationItem = item;
			var steps = widget as IAMNextPrevious;
			if (steps != null)
				steps.Initialize(item);
			return widget;
		}
	}
}
