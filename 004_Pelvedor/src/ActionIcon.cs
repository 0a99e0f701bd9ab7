namespace Pelvedor
{
	/// <summary>
	/// The icon shown for an action button: a custom image (resource or file), the image when
	/// selected, or the standard cancel image.
	/// </summary>
	internal class ActionIcon
	{
		internal static readonly ActionIcon None = new ActionIcon();
		internal static readonly ActionIcon Favorize = new ActionIcon { CustomIcon = "resource:image/ms_favorite.png", SelectedCustomIcon = "resource:image/ms_favorite_selected.png" };
		internal static readonly ActionIcon Reload = new ActionIcon { CustomIcon = "resource:image/ms_reload.png" };
		internal static readonly ActionIcon Cancel = new ActionIcon { CancelIcon = true };
		internal static readonly ActionIcon ContentMenu = new ActionIcon { CustomIcon = "resource:image/ms_menu.png" };
		internal static readonly ActionIcon MetaMenu = new ActionIcon { CustomIcon = "resource:image/ms_metamenu.png" };

		internal string CustomIcon { get; set; }

		internal string SelectedCustomIcon { get; set; }

		internal bool CancelIcon { get; set; }
	}
}
