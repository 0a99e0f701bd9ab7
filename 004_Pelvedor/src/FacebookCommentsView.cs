/*
 * Lists the comments on one wall message under a header cell that shows the message itself.
 * SetHeaderInfo stores the message and builds the header, which is attached once the view has
 * loaded. ViewWillAppear requests the comments by the message's id, so the message must be set
 * before the screen appears.
 */
using UIKit;
using Foundation;
using Pelvedor.API;
using Pelvedor.Controls;
using MediaPlayer;
using FacebookModel;
using CoreGraphics;


namespace Pelvedor
{
	[System.Widget ("FacebookComments", false, "FacebookComments")]
	[Preserve(AllMembers=true)]
	class FacebookCommentsView : BaseList <Comment, TableCellWithImage>
	{
		enum Weergave {
			Normal =1,
			Bubble =2,
			Thumb = 3
		}
		Weergave weergave = Weergave.Bubble;
		
		WallMessage message;
		FacebookTableCell cell;

		#region implemented abstract members of BaseList
		public override bool CanBeMaster { get { return false; } }

	
	
		public void SetHeaderInfo(WallMessage mes) {
			this.message = mes;

			MakeHeader ();

		}

		void MakeHeader ()
		{
			// The flag is set after construction, so the constructor takes the row path. The
			// header layout is built when Data is assigned, since InitWithSize then sees the flag.
			cell = new FacebookTableCell (UITableViewCellStyle.Default, null);
			cell.IsCommentViewHeaderCell = true;
			cell.Data = message;
			if (IsViewLoaded)
				SetTableViewHeader (cell);
			
				
		}
		
		public override void ViewDidLayoutSubviews ()
		{
			cell.Frame = new CGRect (0, 0, View.Bounds.Width, 110);
			base.ViewDidLayoutSubviews ();
		}
		public override void ViewWillAppear (bool animated)
		{
			Manager.GetData (100, "message/comments/all/" + message.id + "?" + WidgetHost.ReturnValueForLanguageKey("ASAFBQUERY", true), ref dataSource);
			base.ViewWillAppear (animated);
		}
		protected override void ShowBusyView ()
		{
			ShowBusyView (InvokeOnMainThread);
		}

		protected override void ShowEmptyView ()
		{
			ShowEmptyMessageView ("Geen comments: Vraag ze!");
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			
			MakeHeader ();


		}

		internal override void DrawCell (Comment item, UITableViewCell cell, Foundation.NSIndexPath indexPath)
		{
			(cell as TableCellWithImage).Data = item;
		}
		#endregion

	}
}
