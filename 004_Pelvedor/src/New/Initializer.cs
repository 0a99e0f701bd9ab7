using System;
using System.Drawing;
using CoreGraphics;
using UIKit;

namespace Pelvedor.New
{
	/// <summary>
	/// What the screens of the New widgets read from the application when they start: its
	/// settings, its colours and the frame a screen fills.
	/// </summary>
	static class Initializer
	{
		/// <summary>
		/// The frame a full screen widget fills: the window's bounds.
		/// </summary>
		internal static CGRect BaseFrame
		{
			get { return UIScreen.MainScreen.Bounds; }
		}

		/// <summary>
		/// The theme's CellColor; white when the theme has none.
		/// </summary>
		internal static Color CellColor
		{
			get
			{
				var color = Theme.IsLoaded ? Theme.Colors.Get("CellColor") : null;
				if (color == null)
					return Color.White;
				nfloat r, g, b, a;
				color.GetRGBA(out r, out g, out b, out a);
				return Color.FromArgb((int)(a * 255), (int)(r * 255), (int)(g * 255), (int)(b * 255));
			}
		}

		/// <summary>
		/// The application setting of that name as T; default(T) when the application has no such
		/// setting or its value does not convert.
		/// </summary>
		internal static T GetAppSetting<T>(string name)
		{
			var info = TheApp.Current == null ? null : TheApp.Current.Info;
			string value;
			if (info == null || info.Settings == null || !info.Settings.TryGetValue(name, out value))
				return default(T);
			try
			{
				return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				return default(T);
			}
		}

		/// <summary>
		/// The item's screen becomes the one whose colours the app's bars take.
		/// </summary>
		internal static void UpdateActiveControllerColoring(ApplicationItem item)
		{
			ActiveColoringItem = item;
		}

		internal static ApplicationItem ActiveColoringItem { get; private set; }

		static readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<CMSCategory>> cmsCategories = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<CMSCategory>>();

		/// <summary>
		/// The CMS categories of the app by group; empty until the app names some.
		/// </summary>
		internal static System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<CMSCategory>> CmsCategories
		{
			get { return cmsCategories; }
		}
	}
}
