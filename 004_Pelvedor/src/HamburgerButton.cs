using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The menu button of a row: a tap shows the row's menu buttons as a list over the menu's
	/// screen, and the one chosen is tapped in turn. Without menu buttons it is not shown.
	/// </summary>
	class HamburgerButton : UIButton
	{
		Func<UIViewController> menu;
		IList<UIButton> buttons = new List<UIButton>();

		internal HamburgerButton()
		{
			SetImage(UIImage.FromBundle("Icons/Hamburger"), UIControlState.Normal);
			TouchUpInside += (sender, e) => ShowMenu();
		}

		/// <summary>
		/// The row's item and the screen's item the menu is for.
		/// </summary>
		internal object Item { get; private set; }
		internal ApplicationItem ApplicationItem { get; private set; }

		/// <summary>
		/// Makes the button the menu of the item: menu gives the screen the list shows over, child
		/// the buttons it lists.
		/// </summary>
		internal void SetActive(object item, ApplicationItem applicationItem, Func<UIViewController> menu, IList<UIButton> child)
		{
			Item = item;
			ApplicationItem = applicationItem;
			this.menu = menu;
			buttons = child ?? new List<UIButton>();
			Hidden = buttons.Count == 0;
		}

		void ShowMenu()
		{
			var screen = menu == null ? null : menu();
			if (screen == null || buttons.Count == 0)
				return;
			var sheet = UIAlertController.Create(null, null, UIAlertControllerStyle.ActionSheet);
			foreach (var button in buttons.ToList())
				sheet.AddAction(UIAlertAction.Create(button.Title(UIControlState.Normal), UIAlertActionStyle.Default, action => button.SendActionForControlEvents(UIControlEvent.TouchUpInside)));
			sheet.AddAction(UIAlertAction.Create("Cancel", UIAlertActionStyle.Cancel, null));
			screen.PresentViewController(sheet, true, null);
		}
	}
}
