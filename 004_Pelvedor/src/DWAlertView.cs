using System.Linq;
using UIKit;

using Pelvedor.Services.IOS;

namespace Pelvedor
{
	/// <summary>
	/// An alert a screen shows: its buttons in the order given (index 0 the first); with none, an
	/// OK button.
	/// </summary>
	internal class DWAlertView : UIAlertView
	{
		internal DWAlertView(string title, string message, UIViewController parent, params string[] buttons)
			: base(title, message, null, buttons.Length > 0 ? buttons[0] : LocalizedStrings.Instance.GetString("Ok"), buttons.Skip(1).ToArray())
		{
		}
	}
}
