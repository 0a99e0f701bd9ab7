using Foundation;
using MessageUI;

namespace Pelvedor
{
	/// <summary>
	/// Closes a complaint's mail composer when the user is done with it.
	/// </summary>
	class ComplaintViewDelegate : NSObject
	{
		internal ComplaintViewDelegate(MFMailComposeViewController composer)
		{
			composer.Finished += (sender, e) => composer.DismissViewController(true, null);
		}
	}
}
