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
		/// Has no effect; nothing received is stored here.
		/// </summary>
		void SaveModified(WebcallDataSource dataSource, DataSet result)
		{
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
