/*
 * Shows the current item's terms text under a title view built from its heading. ViewDidStart
 * hooks the frame's size changes to cap the content width, then builds the label and layout.
 */
using System;
using Pelvedor.DataModel;
using Environment;
using CoreAnimation;
using Foundation;
using UIKit;
using System.Drawing;

namespace Pelvedor.Widgets
{
	[Preserve(AllMembers=true)]
	internal class CCTermsAndConditionsController : WidgetBase
	{
		private DWLinearLayout linContent;
		public CCTermsAndConditionsController()
		{
		}


		public CCTermsAndConditionsController (IntPtr ptr) : base (ptr)
		{
		}

		protected override void ViewDidStart ()
		{
			base.ViewDidStart ();
			// Hooked before BuildForm so the first size change already caps the width.
			linFrameLayout.SizeChanged = UpdateHeight;
			BuildForm ();
		}

		private void UpdateHeight(AMSize obj)
		{
			// Width is the smaller of 280 and the frame width minus 64 (320 gives 256, 400 gives
			// 280); height 0.
			this.linContentView.ExpandSize = new AMSize (Math.Min (280, obj.Width - 64), 0);
		}

		#region service request methods
		protected string TermsAndConditions{get{ return currentItem.CMSDictionary [RichTextText]; } }
		protected string TermsAndConditionsTitle { get { return currentItem.CMSDictionary [szHeadingText]; } }


		private void BuildForm()
		{
			// Multi-line label that may shrink text down to size 10.
			var txtFormPhone = new DWMultiLabel {  Lines=0, MinFontSize=10,
				Text=TermsAndConditions
			};
			TitleView=new CCTitleView(TermsAndConditionsTitle);
			linContent=new DWLinearLayout{Orientation=Orientation.Vertical,
				Subviews=new UIView[]{ new UIView {BackgroundColor=UIColor.Clear }, txtFormPhone}.AssignTranslatesConstraints()
			};
			// The subview swap, the label's top/start/end constraints to the rich text area and
			// the font change are committed as one Core Animation transaction.
			CATransaction.Begin();
			linFrameLayout.Subviews=new UIView[]{ linContent }.AssignTranslatesConstraints();
			txtFormPhone.CreateConstraintsWithIdentifier ("Label", txtFormPhone.TopAnchor.ConstraintEqualTo (linFrameLayout.RichTextArea),
				txtFormPhone.StartAnchor.ConstraintEqualTo (linFrameLayout.RichTextArea),
				txtFormPhone.EndAnchor.ConstraintEqualTo (linFrameLayout.RichTextArea));
			txtFormPhone.Font = NativeStyleContext.Current.DefaultFont;
			CATransaction.Commit();
		}
		#endregion
	}

}
