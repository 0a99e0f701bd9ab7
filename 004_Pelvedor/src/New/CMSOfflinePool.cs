using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pelvedor.Services;

namespace Pelvedor.New
{
	/// <summary>
	/// The forms filled in on the device that the backend has not taken yet, per item; an
	/// uploader sends an item's forms to the portal's call of the item's widget, oldest first.
	/// </summary>
	internal class CMSOfflinePool
	{
		internal static readonly CMSOfflinePool Instance = new CMSOfflinePool();

		readonly List<FormSubmission> items = new List<FormSubmission>();

		/// <summary>
		/// The forms of the item not taken by the backend yet, oldest first.
		/// </summary>
		internal FormSubmission[] UnSubmittedItemsForItem(Guid resourceId)
		{
			lock (items)
				return items.Where(i => i.ResourceId == resourceId).ToArray();
		}

		/// <summary>
		/// Keeps a filled-in form of the item until the backend takes it.
		/// </summary>
		internal void Add(FormSubmission submission)
		{
			lock (items)
				items.Add(submission);
		}

		/// <summary>
		/// Drops the item's forms that were not sent.
		/// </summary>
		internal void Clear(Guid resourceId)
		{
			lock (items)
				items.RemoveAll(i => i.ResourceId == resourceId);
		}

		void Remove(FormSubmission submission)
		{
			lock (items)
				items.Remove(submission);
		}

		/// <summary>
		/// A filled-in form: the portal's call it goes to and its fields by label, in order.
		/// </summary>
		internal class FormSubmission
		{
			internal Guid ResourceId { get; set; }

			internal string Command { get; set; }

			internal List<KeyValuePair<string, string>> Fields { get; } = new List<KeyValuePair<string, string>>();
		}

		/// <summary>
		/// Sends the item's forms to the portal one by one, on a worker thread; a form the portal
		/// does not take stays in the pool and ends the upload.
		/// </summary>
		internal class FormUploader
		{
			readonly Guid resourceId;

			public FormUploader(Guid resourceId)
			{
				this.resourceId = resourceId;
			}

			internal void StartUploading()
			{
				UtilityMethods.RunInWorkerThread(Upload);
			}

			void Upload()
			{
				foreach (var submission in Instance.UnSubmittedItemsForItem(resourceId))
				{
					var body = new StringBuilder();
					foreach (var field in submission.Fields)
						body.Append(body.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value ?? string.Empty));
					var call = new ExternalWebCall(LaunchHelper.PortalUrl + submission.Command, Environment.DataProviderMethod.POST)
					{
						Body = body.ToString()
					};
					var result = IoC.ServiceLocator.Get<IWebWorkerService>().Execute(call);
					if (result.Error != null || result.StatusCode != 200)
					{
						Debug.Error("Form of {0} not sent: {1}", resourceId, result.Error?.Message ?? result.Result);
						return;
					}
					Instance.Remove(submission);
				}
			}
		}
	}
}
