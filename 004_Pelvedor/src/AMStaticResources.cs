using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's shipped resources by key: an image's key is its file name in the bundle.
	/// </summary>
	internal class AMStaticResources
	{
		internal static readonly AMStaticResources Instance = new AMStaticResources();

		/// <summary>
		/// The image of the key; null when the app ships none.
		/// </summary>
		internal UIImage GetImageForKey(string key)
		{
			return UIImage.FromBundle(key);
		}

		/// <summary>
		/// The text of the key in the app's language.
		/// </summary>
		internal string GetStringForKey(string key)
		{
			return AMBase.Localize(key);
		}

		/// <summary>
		/// A shipped value of the key (a colour's name or code): the localized text of the key.
		/// </summary>
		internal object GetProperty(string key)
		{
			return GetStringForKey(key);
		}

		/// <summary>
		/// The colour the key names (a name or a #code); the default when it names none.
		/// </summary>
		internal UIColor GetColorForKey(string key, UIColor defaultColor)
		{
			return EvaluateHelper.CreateUIColor(GetStringForKey(key)) ?? defaultColor;
		}

		/// <summary>
		/// The image of a list's favourites button (selected or not).
		/// </summary>
		internal UIImage GetBarButtonFavorite(bool selected, System.Action clicked, UIViewController controller)
		{
			return GetImageForKey(selected ? "Favorites_Selected" : "Favorites");
		}

		/// <summary>
		/// The image of the favourites button while the list shows only favourites: the image of the key.
		/// </summary>
		internal UIImage GetBarButtonFavoriteHighlighted(string key, bool selected)
		{
			return GetImageForKey(key);
		}
	}
}
