using System;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using System.Data;
using Pelvedor.Services;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Foundation;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Connector for the conversation list of one user.
	/// </summary>
	[Preserve(AllMembers = true)]
	[DataConnector("Chat", 0, "Conversations for one user")]
	internal class CHATDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
	{
		ApplicationItem applicationItem;

		public ApplicationItem ApplicationItem {
			set {
				applicationItem = value;
			}
		}

		/// <summary>
		/// The users of the received conversations are kept as the app's users (by their
		/// Identifier), where a conversation finds the other side.
		/// </summary>
		void SaveModified(WebcallDataSource source, DataSet result)
		{
			var conversations = source.Result as System.Collections.Generic.IEnumerable<CMSListContent>;
			if (conversations != null)
				DataManager.AddEntities(ApplicationUser.ItemTypeName, conversations);
			return;
		}


		public CHATDataConnector()
		{
		}

		/// <summary>
		/// The rows come from the web call of the connector's name; each item keeps its own file,
		/// and SaveModified handles what was received.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			return new WebcallDataSource(() => "Chat", "Chat", "Chat_" + properties.Id + ".xml") {
				PostProcessDataSetHandler = SaveModified
			};
		}
	}
}
