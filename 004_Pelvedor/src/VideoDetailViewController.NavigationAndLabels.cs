using System;
using System.Linq;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	partial class VideoDetailViewController
	{
		#region IAMNextPrevious navigation

		public event EventHandler DidFinishFetchingItems;

		/// <summary>
		/// Shows the item's videos; the videos are moved between with UpdateData, not as items, so
		/// there is no item before or after.
		/// </summary>
		public void Initialize(ApplicationItem item)
		{
			ApplicationItem = item;
			var handler = DidFinishFetchingItems;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		public ApplicationItem Next
		{
			get { return null; }
		}

		public ApplicationItem Previous
		{
			get { return null; }
		}

		#endregion

		/// <summary>
		/// Puts the views and likes on a line under the preview (at the top when there is none),
		/// the length at its right end and the publish date on the line below.
		/// </summary>
		void UpdateLabelPositions()
		{
			var preview = containerView.Subviews.OfType<UIImageView>().LastOrDefault();
			nfloat top = preview != null ? preview.Frame.Bottom + padding : padding;
			viewsLabel.Frame = new CGRect(padding, top, viewsLabel.Frame.Width, viewsLabel.Frame.Height);
			likesLabel.Frame = new CGRect(viewsLabel.Frame.Right + padding, top, likesLabel.Frame.Width, likesLabel.Frame.Height);
			lengthLabel.Frame = new CGRect(containerView.Frame.Width - padding - lengthLabel.Frame.Width, top, lengthLabel.Frame.Width, lengthLabel.Frame.Height);
			publishedDateLabel.Frame = new CGRect(padding, viewsLabel.Frame.Bottom + padding, publishedDateLabel.Frame.Width, publishedDateLabel.Frame.Height);
		}
	}
}
