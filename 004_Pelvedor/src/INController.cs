using System;
using Foundation;
using Pelvedor.API;
using Pelvedor.Models;
using UIKit;
using System.Collections.Generic;
using Pelvedor.Controls;

using System.Linq;
using System.Threading.Tasks;
using Pelvedor.Animations;
using Pelvedor.API.Models;

namespace Pelvedor
{
	[Widget ("Intro")]
	[PelvedorID("153C2BC1-DFB6-44EB-BD6E-34E059E50242", "Intro widget")]

	[Preserve(AllMembers=true)]
	class INController : DataWidgetBase<CMSListContent>
	{
		DWHorizontalScrollViewWithPages pager;
		List<UIView> pages;
		List<CMSListContent> data;

		public INController (IntPtr ptr)
			:base (ptr) {
			
		}


		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			IgnorePager = true;
			data = new List<CMSListContent> () {
			};
			UpdateData (false);
		}
		public override void ViewDidLayoutSubviews ()
		{
			
			base.ViewDidLayoutSubviews ();
		}
		void CreatePages ()
		{

			// At most three intro pages are built, however many items are present.
			for (var i = 0; i < 3 && i < data.Count; i++) {

				var pageView = new AMPhotoView ();
				pageView.DoghnutItem = data [i];
				pageView.TriggerLanguageChanged ();
				// Each handler captures its own pageView, since the variable is declared inside
				// the loop.
				pageView.SizeChanged += (size) => {
					UpdateImageSize (pageView);
				};

			}
			

		}
		protected override void ViewDidStart ()
		{

		}

		internal override void CleanUp ()
		{
			// Pages unwire their events before the lists are dropped, so pages are not kept alive
			// by event handlers.
			pages?.ForEach (page => (page as ICanUnwireEvents)?.DoUnwireEvents());
			pages = null;
			data = null;
			pager = null;
			base.CleanUp ();
		}

		public INController () : base() {

		}
		private void SetupSortExpressions()
		{
			var faq = new FilterExpression("categoryname=='Intro'");
			
			Task.Run(() => {
				var results = CMSListContent.Repository.Get(faq);
				// Repository results are read on a worker thread and passed to the UI on the main
				// thread.
				Container.BeginInvokeOnMainThread(() => {
					SetDataSource(results);
				});
			});
			UpdateAutoResetAction();
		}

		void HandleOnDataTaskCompleted(object sender, EventArgs e) {
			InvokeOnMainThread(delegate {
				var data = Manager.Data as ICollection<CMSListContent>;
				SetDataSource(data);
			});
		}

		protected override void SetDataSource (ICollection<CMSListContent> data)
		{
			this.data = data.ToList();

			BindData ();
		}

		protected virtual void WireLocalEvents()
		{
			Manager.OnTaskCompleted += HandleOnDataTaskCompleted;
		}


		protected virtual void UnwireLocalEvents()
		{
			Manager.OnTaskCompleted -= HandleOnDataTaskCompleted;
		}
		private void BindData ()
		{

			CreatePages ();
			SetState (ViewState.Data);
		}
	}
}
