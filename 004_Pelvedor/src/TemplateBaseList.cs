using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using Foundation;
using ObjCRuntime;

namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	internal class TemplateBaseList<TObject>:BaseList<TObject,DWViewHolderCell>
	{
		String template;
		private DWTemplateViewHolder heightMeausureHolder;
		private string templatePropertyName;

		internal string TemplatePropertyName {
			set {
				this.templatePropertyName = value;
			}
		}

		internal string Template {
			set {
				this.template = value;
			}
		}

		public TemplateBaseList ()
		{
		}

		public TemplateBaseList (IntPtr ptr)
			: base (ptr)
		{
		}

		/// <summary>
		/// The base binding runs first, then the holder binds the item's data.
		/// </summary>
		internal override void BindCell (TObject item, DWViewHolderCell cell)
		{
			base.BindCell(item,cell);
			if (cell.ViewHolder == null) {
				var holder = new DWTemplateViewHolder { Template = template };
				holder.CreateView(cell);
				cell.ViewHolder = holder;
			}
			((IViewHolder<object>)cell.ViewHolder).UpdateView(item);
		}

		protected virtual void BindCellData(LayoutTemplate template,TObject obj)
		{

		}

		public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation)
		{
			base.DidRotate (fromInterfaceOrientation);
			// The measuring holder is dropped on rotation so one from the old orientation is not
			// reused.
			this.heightMeausureHolder = null;
		}

		/// <summary>
		/// The rows the list shows; setting them binds the list to them.
		/// </summary>
		protected List<TObject> data {
			get { return DataSource as List<TObject> ?? new List<TObject>(); }
			set {
				DataSource = value;
				ds = value;
				BindData();
			}
		}

		object initialRequest;
		Func<TObject, bool> dataForApp;
		Func<TObject, object> groupBy;

		/// <summary>
		/// How many placeholder rows show while the rows load.
		/// </summary>
		protected int placeholderRenderingCount;

		/// <summary>
		/// The rows shown, by group (e.g. campaign type).
		/// </summary>
		protected Dictionary<object, List<TObject>> dictionaryContent = new Dictionary<object, List<TObject>>();

		/// <summary>
		/// The list shows the rows of its item's connector that the request picks, grouped as it
		/// says; the rows are loaded now.
		/// </summary>
		protected void ConfigureInitialDataSetup<TContent, TResult>(ReferenceCMSListContent<TContent, TObject> reference, DataSourceRequest<TResult, TObject> request)
		{
			initialRequest = request;
			dataForApp = request.DataForApp;
			groupBy = request.GroupBy;
			UpdateData();
		}

		/// <summary>
		/// Loads the rows of the item's connector again and shows those the request picks.
		/// </summary>
		protected void UpdateData()
		{
			var connector = ActiveDataConnector;
			if (connector == null)
				return;
			connector.InitializeDataSource();
			var source = connector.DataSource;
			DataSourceUpdateCompletedEventHandler completed = null;
			completed = (sender, e) => {
				source.UpdateCompleted -= completed;
				var rows = (source.Result as IEnumerable<TObject> ?? new List<TObject>()).Where(r => dataForApp == null || dataForApp(r)).ToList();
				BeginInvokeOnMainThread(() => {
					dictionaryContent = groupBy == null ? new Dictionary<object, List<TObject>>() : rows.GroupBy(groupBy).ToDictionary(g => g.Key, g => g.ToList());
					ShowListData(rows, null, null);
				});
			};
			source.UpdateCompleted += completed;
			source.Update();
		}

		/// <summary>
		/// The layout the rows are shown with.
		/// </summary>
		protected PromptLayout prompt = new PromptLayout();

		/// <summary>
		/// Shows the item in the cell again, with the template's current values.
		/// </summary>
		protected void UpdateCellLayout(LayoutTemplate template, TObject item, DWViewHolderCell cell)
		{
			if (cell.CurrentHolder != null)
				((IViewHolder<object>)cell.CurrentHolder).UpdateView(item);
		}
	}
}
