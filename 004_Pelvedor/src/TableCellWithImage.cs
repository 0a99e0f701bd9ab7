using UIKit;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// A list row of a comment: its text over its time, beside the row's image.
	/// </summary>
	internal class TableCellWithImage : UITableViewCell
	{
		public TableCellWithImage (UITableViewCellStyle style, NSString reuseIdentifier)
			: base (UITableViewCellStyle.Subtitle, reuseIdentifier)
		{
		}

		public FacebookModel.Comment Data {
			set {
				TextLabel.Text = value.message;
				TextLabel.Lines = 0;
				DetailTextLabel.Text = value.created_time;
			}
		}
	}
}
