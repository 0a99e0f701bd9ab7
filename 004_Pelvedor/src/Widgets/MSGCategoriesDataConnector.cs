using System.Data.Entity;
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
	}
}
