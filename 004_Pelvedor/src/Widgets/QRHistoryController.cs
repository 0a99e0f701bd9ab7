using System;
using System.Collections.Generic;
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

		private List<CMSListContent> data;
		private JArray scanningHistory;

		internal JArray ScanningHistory
		{
			// The setter body is empty, so assigning this property has no effect here.
			set
			{
			}
		}

		protected virtual void Setup()
		{
		}

		protected virtual void GetQRHistory()
		{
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

		private void ExportClick()
		{
		}

		/// <summary>
		/// Receives the table source along with the item and index path so a row removal can be
		/// applied to the displayed list.
		/// </summary>
		private void HandleDeleteAction(CMSListContent itemToRemove, Foundation.NSIndexPath indexPath, System.TableViewSource<CMSListContent> tableViewSource)
		{
		}

		internal override void DidSelectRow(CMSListContent item, Foundation.NSIndexPath indexPath)
		{
		}
	}
}
