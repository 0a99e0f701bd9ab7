/*
 * A table cell for an event. It keeps the labels, the show-time flag and the separator assigned
 * through write-only setters. The constructor only passes the style and reuse id on to
 * UITableViewCell.
 */
using System;
using UIKit;

namespace Pelvedor
{
	internal class EventsCell : UITableViewCell
	{
		private UILabel detail;
		private UILabel startTijd;
		private UILabel stopTijd;
		private UILabel tijd;
		private UILabel dag;
		private UILabel maand;
		private bool showTime;
		private DWFrameLayout lin;
		private DWImageView seperator;
		private nfloat LeftAlign;
		private DWImageView leftLayer;
		private DWLayoutParam maandLayout;
		private DWLinearLayout rightColumn;

		public UILabel detailLabel { set { detail = value; } }

		public UILabel startTijdLabel { set { startTijd = value; } }

		public UILabel stopTijdLabel { set { stopTijd = value; } }

		public UILabel tijdLabel { set { tijd = value; } }

		public UILabel dagLabel { set { dag = value; } }

		public UILabel maandLabel { set { maand = value; } }

		/// <summary>
		/// EventsViewController.DrawCell sets this from the item's "enabletime" setting.
		/// </summary>
		public bool ShowTime { set { showTime = value; } }

		public DWImageView Seperator { set { seperator = value; } }

		public EventsCell(UITableViewCellStyle style, string reusableID) : base(style, reusableID)
		{
		}
	}
}
