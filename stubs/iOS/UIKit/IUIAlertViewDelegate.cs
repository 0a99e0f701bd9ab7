// Stand-in of the iOS SDK: the protocol of an alert view's delegate.
namespace UIKit
{
	public interface IUIAlertViewDelegate
	{
	}
}
