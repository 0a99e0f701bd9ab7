/*
 * Shows a survey question's answer options as table rows, where tapping a row makes that option
 * the only selected one, on top of the base survey control. The base ViewDidLoad builds the
 * question label and Next button, and SetupControls then adds the table, whose source draws each
 * row through DrawCell. SetNextButton runs on load and on each theme pass. Each time it runs, it
 * refills the table from Options and rebinds the row handler. Each cell shows the answer text, a
 * count from the survey result data, and a vote button whose title and border follow the option's
 * selection.
 */
using System;
using System.Drawing;
using CoreGraphics;

using Foundation;
using UIKit;
using Pelvedor.New;

namespace Pelvedor
{
    [Preserve(AllMembers=true)]
    [PelvedorID("E5177D8A-5140-E211-B5B0-00155D130A1E", "Best")]
    class VTBestControl : VTBaseControl
    {
        bool showImages;
        protected UITableView tblAnswerOptions;
        protected TableViewSource<VTAnswerOption, DWDoubleVoteListItem> tableSource;
        protected VTAnswerOption selectedItem;

        public VTBestControl(): base () 
        {

        }                       
        public VTBestControl(IntPtr ptr): base (ptr) 
        {

        }

        #region implemented abstract members of WidgetBase
        public override void ViewDidLoad () 
        {
            // The base ViewDidLoad calls the SetNextButton override before SetupControls has run,
            // so tableSource is still null there and the table is filled on a later theme pass.
            base.ViewDidLoad();
            SetupControls();
        }

        protected override void SetNextButton()
        {
            base.SetNextButton();
            // The options are the rows; a row tapped is the one vote of the question.
            if (tableSource != null && Options != null)
            {
                // The rows are only ever filled here, so the table stays empty until Options has
                // been set and SetNextButton runs again.
                tableSource.ReloadData(Options);
                tableSource.OnSelect = (option, indexPath) =>
                {
                    // Clearing every other option keeps a single selection, which the base Next
                    // then writes as the question's only answer.
                    foreach (var item in Options)
                        item.Selected = item == option;
                    tblAnswerOptions.ReloadData();
                };
                tblAnswerOptions.ReloadData();
            }
        }

        #endregion

        void SetupControls()
        {            
			// The table takes the view's frame as it is at this moment; it is not resized later in
			// this class.
			tblAnswerOptions = new UITableView (this.View.Frame, UITableViewStyle.Plain);
			tblAnswerOptions.ContentInset = new UIEdgeInsets(5, 0, 10, 0);
			tblAnswerOptions.BackgroundColor = UIColor.Clear;
			tblAnswerOptions.Layer.BorderColor = UIColor.Clear.CGColor;
			View.AddSubview (tblAnswerOptions);

			// Fill data
			this.tableSource = new TableViewSource<VTAnswerOption, DWDoubleVoteListItem> (this.DrawCell, "DWDoubleVoteListItem");

			// Every row gets the fixed height of the vote cell type.
			this.tableSource.RowHeight = DWDoubleVoteListItem.ItemHeight;

            tblAnswerOptions.Source = this.tableSource;
            tblAnswerOptions.ReloadData();

            AddPull(tblAnswerOptions);
        }


        #region Drawing UI
        void DrawCell(VTAnswerOption item, UITableViewCell cell, NSIndexPath index)
        {   
			var dwCell = cell as DWDoubleVoteListItem;

			dwCell.Text = item.Content.Answer;
			dwCell.BackgroundColor  = Pelvedor.Theme.ListCellBackgroundColor;

			// The number beside each option comes from the survey's result data, not from the
			// option itself.
			string countText = Widget.Instance.VT.ResultData.GetAnswerOptionCount(item); 

			dwCell.NumberText = countText;

            dwCell.VoteButton.SetTitle(item.Value, UIControlState.Normal);
			dwCell.VoteButton.TitleEdgeInsets = new UIEdgeInsets (0, 0, 0, 0);
            dwCell.VoteButton.Font = Pelvedor.Theme.ListCellDoubleLineMinusButtonFont;
            dwCell.VoteButton.SetTitleColor(Pelvedor.Theme.ListCellDoubleLineMinusButtonTextColor, UIControlState.Normal);
			dwCell.VoteButton.SetTitleColor(Pelvedor.Theme.ListCellDoubleLineMinusButtonTextColor, UIControlState.Normal);


			// A selected option's button title gets " -" appended, so a value of "3" reads "3"
			// when unselected and "3 -" when selected.
			string noSelected = item.Value;
			string selected = item.Value + " -";

			// Selected options get one border colour and all others another, so the selection is
			// visible on the button.
			CGColor color = item.Selected ? UIColor.FromRGB(236, 75, 72).CGColor : UIColor.FromRGB(33, 113, 181).CGColor;

            dwCell.Initialize();
			dwCell.VoteButton.Layer.BorderColor = color;

			dwCell.VoteButton.SetTitle(item.Selected ? selected : noSelected, UIControlState.Normal);
			dwCell.VoteButton.Layer.BorderWidth = 1;
			dwCell.VoteButton.Layer.CornerRadius = 4;


			// The tap is handled on the main thread through BeginInvokeOnMainThread.
			dwCell.VoteButton.TouchUpInside += (s, e) => {BeginInvokeOnMainThread(() => VoteButtonClicked(dwCell.VoteButton, item));};
        }


        void VoteButtonClicked(UIButton voteButton, VTAnswerOption item)
        {            
            // A vote tap shows the loading overlay and stops that button from taking further taps.
            AddLoadingOverlay();
            voteButton.UserInteractionEnabled = false;



        }
        #endregion
    }
}
