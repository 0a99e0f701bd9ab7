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
	/// Connector for a conversation between two users; it only keeps the application item it is
	/// given.
	/// </summary>
	[Preserve(AllMembers = true)]
	[DataConnector("InternalChatConversation", 0, "Conversation dataconnector for a conversation between two users")]
	internal class CHATConversationDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
	{
		ApplicationItem applicationItem;

		public ApplicationItem ApplicationItem {
			set {
				applicationItem = value;
			}
		}

		/// <summary>
		/// The received messages are kept as the entities of the conversations (by their
		/// Identifier), where the chat overview reads the last ones.
		/// </summary>
		void SaveModified(WebcallDataSource dataSource, DataSet result)
		{
			var messages = dataSource.Result as System.Collections.Generic.IEnumerable<CMSListContent>;
			if (messages != null)
				DataManager.AddEntities("InternalChatConversation", messages);
			return;
		}

		public CHATConversationDataConnector()
		{
		}

		/// <summary>
		/// The rows come from the web call of the connector's name; each item keeps its own file,
		/// and SaveModified handles what was received.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			return new WebcallDataSource(() => "InternalChatConversation", "InternalChatConversation", "InternalChatConversation_" + properties.Id + ".xml") {
				PostProcessDataSetHandler = SaveModified
			};
		}
	}


}
