using System.Xml.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Runs the commands a screen's event asks for: a selection tap opens the event's url (in the
	/// app, or outside it when the target says "_blank").
	/// </summary>
	class CommandManager
	{
		internal static CommandManager Instance { get; } = new CommandManager();

		internal void HandleCommandsCategory(string tag, string category, object item, XElement events)
		{
			var url = events == null ? null : (string)events.Attribute("url");
			if (category != "selectionTap" || string.IsNullOrEmpty(url))
				return;
			if ((string)events.Attribute("target") == "_blank")
				IOSOpenUrl.Open(url);
			else
				UIHelper.Present(new UIKit.UINavigationController(new LinkViewController(url)));
		}
	}
}
