// Stand-in of the iOS SDK: a screen holding a movie player of a device without audio or video output.
using Foundation;
using UIKit;

namespace MediaPlayer
{
	public class MPMoviePlayerViewController : UIViewController
	{
		public MPMoviePlayerViewController () : this (null) { }

		public MPMoviePlayerViewController (NSUrl url)
		{
			MoviePlayer = new MPMoviePlayerController (url);
		}

		public virtual MPMoviePlayerController MoviePlayer { get; }
	}
}
