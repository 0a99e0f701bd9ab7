using Foundation;
using UIKit;

namespace Pelvedor.New
{
	/// <summary>
	/// A track's row: its title and its play time (in hours when the list says so).
	/// </summary>
	class DWTrackListItem : BaseItemCell
	{
		internal bool showHours;

		public DWTrackListItem(UITableViewCellStyle style, NSString reuseIdentifier) : base(style, reuseIdentifier)
		{
		}

		internal override void Bind(object item)
		{
			var track = (DWTrack)item;
			TextLabel.Text = track.Name;
			DetailTextLabel.Text = track.Duration.ToPlayTime(showHours);
		}
	}
}
