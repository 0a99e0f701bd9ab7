using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	[Widget("Salesforce qeury detail")]
	partial class SFObjectDetailController : NextPreviousController<CMSListContent>
	{
		DWLinearLayout linContent;
		const float Padding = 7;
		CMSListContent currentItem;
		System.Collections.ObjectModel.ReadOnlyCollection<CMSListContent> currentCollection;
		
		internal override CMSListContent CurrentItem { 
			get { return currentItem; } set {
				currentItem = value;
				InternalUpdateForm();
			}
		}
		internal override System.Collections.ObjectModel.ReadOnlyCollection<CMSListContent> CurrentCollection {
			get { return currentCollection; } set {
				currentCollection = value;
			}
		}
		
		internal PromptView Layout { get; private set; }
		
		protected override void UpdateForm() 
		{
		}
		
		/// <summary>
		/// Builds the detail layout. A base item is found whose ID starts with this item's key plus
		/// "_", falling back to the parent, and a detail prompt is derived from it when none is
		/// set.
		/// </summary>
		void InternalUpdateForm()
		{
			var baseItem = ApplicationItem.Source.FindApplicationItem(a => a.ID.StartsWith(DWKeyValue.ToKeyValue(ApplicationItem) + "_")) ?? ApplicationItem.Parent;
			
			// With no prompt on either the base item or this item there is nothing to lay out.
			if (baseItem.Prompt == null && ApplicationItem.Prompt == null)
				return;
			
			if (ApplicationItem.Prompt == null) {
				var layout = baseItem.Prompt as GenericPromptLayout;
				
				var listItem = (GenericPromptLayout)baseItem.Children.First(i => i.Prompt != null && i.Prompt.LocationType == LocationType.List).Prompt;
				
				var clone = new GenericPromptLayout(DWKeyValue.FromKeyValue(listItem.KeyValue), LocationType.Detail, listItem.DataContracts, listItem.Template);
				
				if (layout != null) {
					clone.PromptFields = layout.PromptFields;
				}
				
				ApplicationItem.Prompt = clone;
			}

			// Each item set shows its own layout view in place of the one before.
			Layout?.RemoveFromSuperview();
			Layout = new PromptView(ApplicationItem.Prompt, 640, Padding, currentItem);
			
			scrViewMain.AddSubview(Layout);
			
			// The scroll frame and content size are set only while this controller is active.
			// Bouncing is enabled only when the content is taller than the frame.
			if (AppDelegate.Current.Context.MainController.ActiveController == this) {
				scrViewMain.Frame = new CGRect(0, LblStatus.Frame.Bottom, View.Frame.Width, View.Frame.Height);
				scrViewMain.ContentSize = new CGSize(Layout.Frame.Width, Layout.Frame.Height);
				scrViewMain.Bounces = scrViewMain.ContentSize.Height > scrViewMain.Frame.Height;
			}
		}
	}
}
