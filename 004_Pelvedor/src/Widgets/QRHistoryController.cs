using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.Widgets;
using Newtonsoft.Json.Linq;
using Pelvedor.Services;
using Pelvedor;

namespace Pelvedor.Widgets
{
	[Foundation.PreserveAttribute(AllMembers = true)]
	[Widget("QRHistory")]
	internal class QRHistoryController : TemplateBaseList<CMSListContent>
	{
		/// <summary>
		/// Row layout for each scan entry; the first label formats the ScannedAt field of the
		/// item's data, the second binds SafeText.
		/// </summary>
		protected const string ListTemplate = "<container direction=\"vertical\">" +
												"\t    <label value=\"AM:FormatDateTime([{data:ScannedAt}])\" bold=\"1\" width=\"fill_parent\" height=\"wrap_content\" maxlines=\"1\" padding=\"10,10,0,10\" /> " +
												"    <label field=\"SafeText\" width=\"fill_parent\" height=\"wrap_content\" padding=\"10\" /></container>";

		private List<CMSListContent> data = new List<CMSListContent>();
		private JArray scanningHistory;

		internal JArray ScanningHistory
		{
			// The kept scans become the rows the list shows (its date and its text).
			set
			{
				scanningHistory = value;
				data.Clear();
				data.AddRange(value.Select(scan => new CMSListContent { ["ScannedAt"] = scan["ScannedAt"].ToObject<DateTime>(), ["SafeText"] = (string)scan["SafeText"] }));
				TableView.ReloadData();
			}
		}

		/// <summary>
		/// The list shows the rows, a row swiped away is deleted, and the Export button above the
		/// list mails the history.
		/// </summary>
		protected virtual void Setup()
		{
			base.data = data;
			var source = currentTableSource;
			source.DeleteWithIndexPathDelegate = (item, indexPath) => HandleDeleteAction(item, indexPath, source);

			var export = new UIKit.UIButton(new CoreGraphics.CGRect(0, 0, View.Bounds.Width, 44));
			export.SetTitle("Export", UIKit.UIControlState.Normal);
			export.TouchUpInside += (sender, e) => ExportClick();
			View.AddSubview(export);
		}

		/// <summary>
		/// The scans the scanner kept on the device (none kept: an empty list).
		/// </summary>
		protected virtual void GetQRHistory()
		{
			ScanningHistory = JArray.Parse(PersistentStore.GetValue(Constants.ScanningHistoryKey) ?? "[]");
		}

		public QRHistoryController()
			: base()
		{
		}

		public QRHistoryController(nint ptr)
		  : base(ptr)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			Template = ListTemplate;
			Setup();
			GetQRHistory();
		}

		/// <summary>
		/// The history (its JSON) goes to the device's mail; a device without a mail account says so.
		/// </summary>
		private void ExportClick()
		{
			MailHandler.Send("", Title, scanningHistory.ToString(), this, false, onError: error => Alert(Title, Services.IOS.LocalizedStrings.BT("MailNotAvailableMessage")));
		}

		/// <summary>
		/// Receives the table source along with the item and index path so a row removal can be
		/// applied to the displayed list.
		/// </summary>
		private void HandleDeleteAction(CMSListContent itemToRemove, Foundation.NSIndexPath indexPath, System.TableViewSource<CMSListContent> tableViewSource)
		{
			tableViewSource.Data.Remove(itemToRemove);
			scanningHistory.RemoveAt((int)indexPath.Row);
			PersistentStore.SetValue(Constants.ScanningHistoryKey, scanningHistory.ToString());
			TableView.ReloadData();
		}

		/// <summary>
		/// A scan tapped is handled again as the scanner handles it (a code is checked at the backend).
		/// </summary>
		internal override void DidSelectRow(CMSListContent item, Foundation.NSIndexPath indexPath)
		{
			new QRScannerController().HandleResult(item["SafeText"] as string, out _, out _);
		}
	}
}
