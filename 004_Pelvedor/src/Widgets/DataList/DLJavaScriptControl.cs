using System;
using System.Json;

using Foundation;
using UIKit;
using CoreGraphics;
using AssetsLibrary;

using Pelvedor.DataModel;
using Pelvedor.ViewControllers;
using Pelvedor.Environment;

namespace Pelvedor.Widgets.DataList
{
	class DLJavaScriptControl : DLControl
	{
		private WidgetBase javaScriptView;
		private ApplicationItem javaScriptApplicationItem;

		internal override DataListView ViewType
		{
			get { return DataListView.JavaScript; }
		}

		#region Constructors

		internal DLJavaScriptControl()
		{
		}

		internal DLJavaScriptControl(CGRect frame)
			: base(frame)
		{
		}

		internal DLJavaScriptControl(CGRect frame, DLDataContainer dataContainer, Style style)
			: base(frame, dataContainer)
		{
		}

		internal DLJavaScriptControl(CGRect frame, DLDataContainer dataContainer)
			: base(frame, dataContainer)
		{
		}

		internal DLJavaScriptControl(IntPtr ptr)
			: base(ptr)
		{
		}

		#endregion

		internal void HandleViewDidAppear(bool animated) 
		{
			if (javaScriptView != null) {
				javaScriptView.ViewDidAppear(animated);
			}
		}

		internal void HandleViewWillDisappear(bool animated) 
		{
			if (javaScriptView != null) {
				javaScriptView.ViewWillDisappear(animated);
			}
		}

		protected override void SetupControl()
		{			
			// Setup a new NavigationController and JavaScriptNavigationController:
			javaScriptApplicationItem = ApplicationInfo.ItemForId("686391D1-93E3-4394-9889-BA33855B2DB7");

			CustomJSViewController controller = (CustomJSViewController)WidgetFactory.MakeWidget(typeof (CustomJSViewController), javaScriptApplicationItem);
			javaScriptView = controller;
			
			// This taken from CustomJSViewController.StartWidget
			JsonObject parameters = new JsonObject();
			
			// These are the mandatory defaults:
			parameters["orientation"] = ApplicationInfo.CurrentOrientation;
			// safe_top is the combined height of the navigation bar and status bar, so content
			// starts below both.
			parameters["safe_top"] = ViewControllerLayout.NavBarHeight() + ViewControllerLayout.StatusBarHeight();
			parameters["made_direct"] = true;
			parameters["width"] = View.Frame.Width;
			parameters["height"] = View.Frame.Height;

			controller.Params = parameters;
			
			// Call the creation function manually. The default DataList
			// takes care of this.
			controller.CreateWidget();
			// CreateWidget must run before StartWidget, and Params must be set before either.
			controller.StartWidget();
			
			// Move the newly created subviews to our local view:
			Add((UIView)controller.View);
		}

		protected override void HandleDataChanged()
		{
			// Only the item at SelectedIndex is sent to the script; a null item leaves the
			// script's data unchanged.
			CMSListContent item = DataContainer[SelectedIndex];

			if (item == null)
				return;
			else
				ReloadJavaScriptControlWithItem(item);
		}

		internal override void CleanUp()
		{
			if (javaScriptView != null)
			{
				javaScriptView.CleanUp();
			}

			base.CleanUp();
		}

		private void ReloadJavaScriptControlWithItem(CMSListContent item)
		{
			if (javaScriptView != null)
			{
				dynamic host = ((CustomJSViewController)javaScriptView).javaScriptHost;

				host["inputData"] = item.DataRepresentation;
				host["inputDataIsValid"] = true;

				// item_id is copied into the custom params only when the input data has that
				// property.
				if (host.inputData.HasProperty("item_id"))
				{
					host.customParams["item_id"] = host.inputData.item_id;
				}

				// The script is told its input changed after both fields are set, so it reads the
				// new values.
				host.globals.CallFunction("sendMessage", "didUpdateInputData");
			}
		}

		private void ReloadJavaScriptControl()
		{
			if (javaScriptView != null)
			{
				dynamic host = ((CustomJSViewController)javaScriptView).javaScriptHost;

				host["inputData"] = null;
				host["inputDataIsValid"] = false;

				host.globals.CallFunction("sendMessage", "didUpdateInputData");
			}
		}
	}
}
