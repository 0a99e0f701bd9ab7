/*
 * The "Messages" connector for the signed-in user. After each result it clears the item's local
 * attachment folders and fetches each message's attachment again: full-size for the "BIG" folder
 * and thumbnails for the "Icon" folder.
 */
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Foundation;

namespace Pelvedor.Widgets
{
	[Preserve(AllMembers = true)]
	[DataConnector("Messages")]
	sealed class MSGDataConnector : DataConnector<IDataSource>, ISupportsApplicationItem
	{
		readonly IApplicationService applicationService;
		bool fullDownload;
		ApplicationItem applicationItem;

		public ApplicationItem ApplicationItem {
			set {
				applicationItem = value;
			}
		}

		public MSGDataConnector()
		{
			// The application service is taken from the service locator once, at construction.
			applicationService = IoC.ServiceLocator.Get<IApplicationService>();
		}

		/// <summary>
		/// Blocks the calling thread until all attachments are updated, inside one writing storage
		/// stack. Example folder name: BackEndId "a1-b2" gives "MSGBIGa1b2", with the dashes
		/// removed.
		/// </summary>
		void SaveModified(WebcallDataSource datasource, DataSet result)
		{
			Task.Run(async () => {
				using (var storageStack = StorageStack.ForWriting()) {
					var provider = datasource;
					var folderName = String.Format("MSG{0}{1}", "BIG", applicationItem.BackEndId);
					folderName = folderName.Replace("-", "");
					var dir = Path.Combine(System.IO.Directory.GetCurrentDirectory(), folderName);

					// The folder under the current directory is deleted with its contents before
					// the messages listed for that folder are fetched again.
					if (System.IO.Directory.Exists(dir)) {
						System.IO.Directory.Delete(dir, true);
					}

					foreach (DataRow message in storageStack.Context.GetMessagesForFolder(folderName)) {
						// Column 0 of each listed message must hold its ID as a Guid.
						await applicationService.UpdateAttachment((Guid)message[0], false);
					}

					folderName = String.Format("MSG{0}{1}", "Icon", applicationItem.BackEndId);
					folderName = folderName.Replace("-", "");
					dir = Path.Combine(System.IO.Directory.GetCurrentDirectory(), folderName);

					if (System.IO.Directory.Exists(dir)) {
						System.IO.Directory.Delete(dir, true);
					}

					foreach (DataRow message in storageStack.Context.GetMessagesForFolder(folderName)) {
						await applicationService.UpdateAttachment((Guid)message[0], false, as_thumbnail: true);
					}
				}
			}).Wait();
		}

		/// <summary>
		/// The rows are the signed-in user's messages (column Recipient) from the web call of the
		/// connector's name; each item keeps its own file, and SaveModified handles what was received.
		/// </summary>
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			// The Recipient query is built on each call, so it always uses the user signed in at
			// that moment.
			return new WebcallDataSource(() => "Messages?Recipient=" + ApplicationUser.CurrentApplicationUser.Identifier, "Messages", "Messages_" + properties.Id + ".xml") {
				PostProcessDataSetHandler = SaveModified
			};
		}
	}
}
