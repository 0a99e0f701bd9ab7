using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// An action sheet of the choices (each a title and its key) for an item; a choice hands the
	/// item to the handler.
	/// </summary>
	static class ActionSheetHelper
	{
		internal static void PrepareActionSheetFrom<T>(UIViewController owner, string title1, string key1, string title2, string key2, string title3, string key3, T item, Action<T> handler)
		{
			var sheet = UIAlertController.Create(null, null, UIAlertControllerStyle.ActionSheet);
			foreach (var title in new[] { title1, title2, title3 })
				sheet.AddAction(UIAlertAction.Create(title, UIAlertActionStyle.Default, action => handler(item)));
			sheet.AddAction(UIAlertAction.Create("Annuleren", UIAlertActionStyle.Cancel, null));
			owner.PresentViewController(sheet, true, null);
		}
	}
}
