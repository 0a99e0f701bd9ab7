using System;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Foundation;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Connector for message categories; it only keeps the application item it is given.
	/// </summary>
	[Preserve(AllMembers = true)]
	[DataConnector("MessagesCategories")]
	sealed class MSGCategoriesDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
	{
		ApplicationItem applicationItem;

		public ApplicationItem ApplicationItem {
			set {
				applicationItem = value;
			}
		}

		public MSGCategoriesDataConnector()
		{
		}

		/// <summary>
		/// The categories come from the web call of the connector's name; each item keeps its own file.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			return new WebcallDataSource(() => "MessagesCategories", "MessagesCategories", "MessagesCategories_" + properties.Id + ".xml");
		}
	}
}
