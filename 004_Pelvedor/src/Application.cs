using System;
using System.Linq;
using System.Runtime.CompilerServices;

using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	class Application
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		static void Main (string[] args)
		{
			// The same AppDelegate type is passed as both the principal and the delegate class.
			UIApplication.Main (args, typeof(AppDelegate), typeof(Pelvedor.AppDelegate));
		}

		/// <summary>
		/// The app's look: the format of its graphics and the music player's images.
		/// </summary>
		internal static ApplicationConfiguration Configuration
		{
			get { return new ApplicationConfiguration (TheApp.Current.Info != null ? TheApp.Current.Info.Settings : null); }
		}

		/// <summary>
		/// The address (file URL) of the app's bundle folder, ending in a slash.
		/// </summary>
		internal static string BundlePath
		{
			get { return new System.Uri (Foundation.NSBundle.MainBundle.BundlePath.TrimEnd ('/') + "/").AbsoluteUri; }
		}

		/// <summary>
		/// How the app's screens are drawn: its configuration (Format).
		/// </summary>
		internal static ApplicationConfiguration RenderInfo {
			get { return Configuration; }
		}

		/// <summary>
		/// Runs the work on the main loop after the present work.
		/// </summary>
		internal static void AddToDilli (Action work)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread (work);
		}

		/// <summary>
		/// The item of the screen in front.
		/// </summary>
		internal static ApplicationItem CurrentContainer {
			get { return CurrentWidget?.Item; }
		}

		/// <summary>
		/// The open screen of the item of the name (its widget when made); null when none is open.
		/// </summary>
		internal static WidgetBase SmartFindWidget (object name)
		{
			return GetWidgetByName (name as string)?.ObjectInstance as WidgetBase;
		}

		/// <summary>
		/// Runs the screen in front's event of the name (e.g. OnSelect) in the item's script.
		/// </summary>
		internal static void PerformTrigger (string name)
		{
			CurrentWidget?.Perform (name);
		}

		/// <summary>
		/// The context of the running application.
		/// </summary>
		internal static ApplicationContext Context {
			get { return ApplicationContext.Current; }
		}

		/// <summary>
		/// The screen in front.
		/// </summary>
		internal static WidgetBase CurrentWidget {
			get { return WidgetBase.CurrentPage; }
		}

		/// <summary>
		/// The first item of the running app whose widget has the name; null when there is none.
		/// </summary>
		internal static ApplicationItem GetWidgetByName (string name)
		{
			var items = IoC.ServiceLocator.Get<ApplicationContext> ()?.Application?.Items;
			return items == null ? null : items.Select (i => i.GetWidgetByName (name)).FirstOrDefault (i => i != null);
		}

		/// <summary>
		/// A new instance of the class registered for the widget name; null for an unknown name.
		/// </summary>
		internal static object GetWidgetForWidgetType (string name)
		{
			var type = Widget.GetViewType (name);
			return type == null ? null : Activator.CreateInstance (type);
		}

		/// <summary>
		/// The delegate of the running application (the AppDelegate).
		/// </summary>
		internal static UIApplicationDelegate SingleAppDelegate {
			get { return UIApplication.SharedApplication.Delegate; }
		}
	}
}
