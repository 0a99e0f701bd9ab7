using System;

namespace Pelvedor
{
	/// <summary>
	/// An item's connection to Salesforce: its provider (the sign-in and token), which holds the
	/// data connector of the item's widget.
	/// </summary>
	class SFConnection
	{
		internal SFConnection(ApplicationItem item)
		{
			Provider = new SFServiceProvider();
			int display;
			var type = Widget.GetDataConnectorType(item.Widget, int.TryParse(item.WidgetId, out display) ? display : 0);
			var connector = type == null ? null : Activator.CreateInstance(type, true) as DataConnector<IDataSource>;
			if (connector == null)
				return;
			connector.ApplicationItem = item;
			if (connector is ISupportsApplicationItem)
				((ISupportsApplicationItem)connector).ApplicationItem = item;
			if (connector is ISupportsServiceProvider)
				((ISupportsServiceProvider)connector).ServiceProvider = Provider;
			Provider.DataConnector = connector;
		}

		internal SFServiceProvider Provider { get; private set; }
	}
}
