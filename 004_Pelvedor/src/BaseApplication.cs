using System.Linq;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Helpers of the running application that screens share.
	/// </summary>
	internal static class BaseApplication
	{
		internal static bool IsPad {
			get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad; }
		}

		internal static bool IsPhone {
			get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Phone; }
		}

		internal static ApplicationCommandCenter ApplicationCommandCenter { get; } = new ApplicationCommandCenter ();

		/// <summary>
		/// The screen in front.
		/// </summary>
		internal static WidgetBase BookMarkedDWViewController {
			get { return Application.CurrentWidget; }
		}

		/// <summary>
		/// The app's root controller.
		/// </summary>
		internal static UIViewController BaseAppViewController {
			get { return UIApplication.SharedApplication.KeyWindow?.RootViewController; }
		}

		/// <summary>
		/// The address Twitter pages are opened at outside the app.
		/// </summary>
		internal static string ExternalWebUrl {
			get { return ""; }
		}

		/// <summary>
		/// The entry's values of the kind (its HashTags, User or Filter setting), split at commas and
		/// spaces.
		/// </summary>
		internal static System.Collections.Generic.List<string> GetItemValuesFromItemWithValues (ApplicationItem item, int kind)
		{
			var name = kind == (int)EntryValueType.EntryValueVariable ? "HashTags" : kind == (int)EntryValueType.EntryValueMinimum ? "User" : "Filter";
			return (item [name] ?? "").Split (new [] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries).ToList ();
		}

		internal static bool EmptyCheck (string value)
		{
			return string.IsNullOrWhiteSpace (value);
		}

		/// <summary>
		/// The message shown for the service's error code.
		/// </summary>
		internal static string GetErrorMessage (ulong code, ErrorCode service)
		{
			return service == ErrorCode.ErrorCodeTwitter ? "Twitter kon niet bereikt worden (" + code + ")." : "Er is een fout opgetreden (" + code + ").";
		}

		/// <summary>
		/// The item's identifier as the data objects are kept by.
		/// </summary>
		internal static string IdentifierFromItem (ApplicationItem item)
		{
			return item.Id.ToString ();
		}

		/// <summary>
		/// A button of the bundle's image that runs the action when tapped.
		/// </summary>
		internal static UIView CreateAccessoryView (string image, System.Action action)
		{
			var button = new UIButton (new CoreGraphics.CGRect (0, 0, 30, 30));
			button.SetImage (UIImage.FromBundle (image), UIControlState.Normal);
			button.TouchUpInside += (sender, e) => action ();
			return button;
		}

		/// <summary>
		/// The item a page opened next is called by.
		/// </summary>
		internal static ApplicationItem CalledByItem { get; private set; }

		internal static void SetCalledByItem (ApplicationItem item)
		{
			CalledByItem = item;
		}

		/// <summary>
		/// The icon of the image in the app's bundle; a colored icon is drawn in the tint color of
		/// the view showing it (a template image). Null when the bundle has no such image.
		/// </summary>
		internal static UIImage BuildIcon(ApplicationItem item, string imagePath, bool fromBundle, bool colorIcon, string colorKey, int width, int height, bool rounded, bool template)
		{
			var image = string.IsNullOrEmpty(imagePath) ? null : UIImage.FromBundle(imagePath);
			if (image != null && template)
				image = image.ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
			return image;
		}
	}
}
