/*
 * Hosts a script-driven screen inside a data list and feeds it the selected row. SetupControl
 * finds the application item with a fixed id and loads its view controller as a
 * CustomJSViewController. It gives that controller orientation, safe-top and size parameters,
 * creates and starts it, and adds its view. On each data change the row at SelectedIndex becomes a
 * JSON object that is handed to the script host, followed by a "didUpdateInputData" message.
 * Appearance and clean-up calls are passed through to the hosted screen.
 */
using System;
using System.Json;

using Foundation;
using UIKit;
using CoreGraphics;

using Pelvedor.DataModel;
using System.Linq;

namespace Pelvedor.Widgets.DataList
{
	class DLJavaScriptControl : DLControl
	{
		private WidgetBase javaScriptView;
		private ApplicationItem javaScriptApplicationItem;

		internal override Environment.DataListView ViewType
		{
			get { return Environment.DataListView.JavaScript; }
		}

		/// <summary>
		/// True when the script screen could not be made; such a control is left out of the list.
		/// </summary>
		internal bool HasError
		{
			get { return javaScriptView == null; }
		}

		/// <summary>
		/// The row the script is given.
		/// </summary>
		internal int SelectedIndex { get; set; }

		/// <summary>
		/// SetupControl compares this id case-insensitively with each item's Id.ToString().
		/// </summary>
		internal const string JavaScriptItemId = "686391D1-93E3-4394-9889-BA33855B2DB7";

		#region Constructors

		internal DLJavaScriptControl(DLSettings settings)
			: base(settings)
		{
		}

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
			javaScriptApplicationItem = ApplicationInfo.Current?.Items?.FirstOrDefault(i => String.Equals(i.Id.ToString(), JavaScriptItemId, StringComparison.OrdinalIgnoreCase));
			// With no such item, or a controller of another type, javaScriptView stays null.
			// HasError is then true, and every later call skips the script.
			if (javaScriptApplicationItem == null)
				return;

			CustomJSViewController controller = javaScriptApplicationItem.LoadViewController() as CustomJSViewController;
			if (controller == null)
				return;
			javaScriptView = controller;
			
			// This taken from CustomJSViewController.StartWidget
			JsonObject parameters = new JsonObject();
			
			// These are the mandatory defaults:
			parameters["orientation"] = UIApplication.SharedApplication.StatusBarOrientation.ToString();
			// For example, a 44-point navigation bar plus a 20-point status bar gives 64; without
			// a navigation controller, 44 is used for the bar.
			parameters["safe_top"] = (double)((NavigationController != null ? NavigationController.NavigationBar.Frame.Height : 44) + UIApplication.SharedApplication.StatusBarFrame.Height);
			parameters["made_direct"] = true;
			parameters["width"] = (double)View.Frame.Width;
			parameters["height"] = (double)View.Frame.Height;

			// The parameters must be in place before CreateWidget and StartWidget run.
			controller.Params = parameters;
			
			// Call the creation function manually. The default DataList
			// takes care of this.
			controller.CreateWidget();
			controller.StartWidget();
			
			// Move the newly created subviews to our local view:
			Add(controller.View);
		}

		protected override void HandleDataChanged()
		{
			// A missing list or an out-of-range index sends nothing, and the script keeps its
			// previous data; for example, SelectedIndex 3 with 3 rows is out of range.
			CMSListContent item = DataContainer.ObjectList != null && SelectedIndex >= 0 && SelectedIndex < DataContainer.ObjectList.Count ? DataContainer.ObjectList[SelectedIndex] : null;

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
				CustomJSHost host = ((CustomJSViewController)javaScriptView).javaScriptHost;
				JsonObject inputData = DataRepresentationOf(item);

				// The data and the validity flag are both set before the message is sent, so the
				// script sees both when it handles it.
				host["inputData"] = inputData;
				host["inputDataIsValid"] = true;

				if (inputData.ContainsKey("item_id"))
				{
					host.CustomParams["item_id"] = (string)inputData["item_id"];
				}

				host.SendMessage("didUpdateInputData");
			}
		}


		/// <summary>
		/// The row as a JSON object: its name, description and extra fields.
		/// </summary>
		static JsonObject DataRepresentationOf(CMSListContent item)
		{
			var data = new JsonObject();
			data["name"] = item.Name;
			data["description"] = item.Description;
			// This key is set for every row, so the check in ReloadJavaScriptControlWithItem
			// always finds it for rows built here.
			data["item_id"] = item.Id.ToString();
			return data;
		}

		private void ReloadJavaScriptControl()
		{
			if (javaScriptView != null)
			{
				CustomJSHost host = ((CustomJSViewController)javaScriptView).javaScriptHost;

				// Clears the data and marks it invalid, then sends the same message so the script
				// can show that no row is selected.
				host["inputData"] = null;
				host["inputDataIsValid"] = false;

				host.SendMessage("didUpdateInputData");
			}
		}
	}
}
