using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A tweet's rich preview (its prepared document); hidden while it has none.
	/// </summary>
	internal class TweetPreview : UIView
	{
		/// <summary>
		/// The document shown; null when the tweet has none.
		/// </summary>
		internal object Document { get; private set; }

		internal void UpdateBinding (object document)
		{
			Document = document;
			Hidden = document == null;
		}
	}
}
