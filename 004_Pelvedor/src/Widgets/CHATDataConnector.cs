using System.Data.Entity;
using Pelvedor.Widgets;
using Pelvedor.DataModel;
using System.Data;
using Pelvedor.Services;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Pelvedor.UIComponents;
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
		/// Has no effect; nothing received is stored here.
		/// </summary>
		void SaveModified(WebcallDataSource source, DataSet result)
		{
			return;
		}


		public CHATDataConnector()
		{
		}
	}
}
