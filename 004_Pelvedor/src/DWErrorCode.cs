using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// An error a screen reports, with the controller that shows its message.
	/// </summary>
	class DWErrorCode
	{
		public DWErrorCode(ErrorCodes code, UIViewController messageHost)
		{
			Code = code;
			MessageHost = messageHost;
		}

		public ErrorCodes Code { get; }

		public UIViewController MessageHost { get; }
	}
}
