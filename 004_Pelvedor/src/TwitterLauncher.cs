/*
 * A launcher widget whose icon is redrawn to match its container's style. PreInitializeWidget
 * copies the container's Enum onto the item and redraws the icon in list form when that style is
 * ShowAsList. The HashTags script property stores its value in Description and redraws the icon
 * once a widget exists.
 */
using System;
using ObjCRuntime;
using Foundation;
using UIKit;

namespace Pelvedor
{
	[Widget ("Twitter", 0, "TwitterSelection")]
	internal partial class TwitterLauncher : WidgetBase
	{
		public TwitterLauncher ()
		{

		}

		public TwitterLauncher (IntPtr ptr) : base(ptr)
		{
			
		}

		internal static void PreInitializeWidget (ApplicationItem item)
		{
			// Without a container nothing is copied and the icon is left as it is.
			if ( item.AssociatedContainer == null )
			{
				return;
			}

			// The cast requires the item's WidgetData to be a TwitterLauncher.
			item.Enum = item.AssociatedContainer.Enum;
			((TwitterLauncher)item.WidgetData).RedesignIcon ( (EntryStyle)(item.AssociatedContainer.Enum) == EntryStyle.ShowAsList);	
		}

		[ScriptProperty ("HashTags", true)]
		public static void SetHashTags(ApplicationItem item, string value)
		{
			// The value is stored in Description; once a widget exists its icon is redrawn as well.
			if ( item.WidgetData == null)
			{
				item.Description = value;
			}
			else
			{
				item.Description = value;
				((TwitterLauncher)item.WidgetData).RedesignIcon ( (EntryStyle)(item.AssociatedContainer.Enum) == EntryStyle.ShowAsList);	
			}
        }

		[ScriptProperty ("User", true)]
		public static void SetUser(ApplicationItem item, string value)
		{
		}
	}
}
