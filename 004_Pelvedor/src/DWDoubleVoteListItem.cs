using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A list row of a vote: the answer, its number of votes and the vote button.
	/// </summary>
	class DWDoubleVoteListItem : UITableViewCell
	{
		internal static readonly nfloat ItemHeight = 60f;

		readonly UILabel textLabel = new UILabel();
		readonly UILabel numberLabel = new UILabel();

		internal UIButton VoteButton { get; } = new UIButton(UIButtonType.Custom);

		public DWDoubleVoteListItem(UITableViewCellStyle style, NSString reuseIdentifier) : base(style, reuseIdentifier)
		{
			ContentView.AddSubview(textLabel);
			ContentView.AddSubview(numberLabel);
			ContentView.AddSubview(VoteButton);
		}

		internal string Text
		{
			set { textLabel.Text = value; }
		}

		internal string NumberText
		{
			set { numberLabel.Text = value; }
		}

		/// <summary>
		/// Lays out the answer, the count and the button in the row.
		/// </summary>
		internal void Initialize()
		{
			var width = ContentView.Bounds.Width > 0 ? ContentView.Bounds.Width : 320;
			textLabel.Frame = new CGRect(10, 0, width - 130, ItemHeight);
			numberLabel.Frame = new CGRect(width - 115, 0, 40, ItemHeight);
			VoteButton.Frame = new CGRect(width - 70, 12, 60, ItemHeight - 24);
		}
	}
}
