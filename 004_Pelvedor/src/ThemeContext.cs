using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The theme's named sets of values (e.g. the "font" and "fontsize" of a label by its field
	/// name) the screens style their views with.
	/// </summary>
	class ThemeContext
	{
		static readonly ThemeContext current = new ThemeContext();

		internal static ThemeContext Current
		{
			get { return current; }
		}

		readonly List<ThemeKeyValueSet> keys = new List<ThemeKeyValueSet>();

		internal List<ThemeKeyValueSet> Keys
		{
			get { return keys; }
		}

		/// <summary>
		/// The font the theme's set of the name gives (its "font" and "fontsize"); the fallback
		/// when the theme has no such set or font.
		/// </summary>
		internal UIKit.UIFont GetFontOrDefault(string name, UIKit.UIFont fallback)
		{
			var set = FindKeyValueSetMatchingNames(keys, name);
			var font = set == null ? null : set.GetValue("font");
			nfloat size;
			if (font == null)
				return fallback;
			return UIKit.UIFont.FromName(font, nfloat.TryParse(set.GetValue("fontsize"), out size) ? size : fallback.PointSize) ?? fallback;
		}

		/// <summary>
		/// The set of the keys whose name is the name (without regard to case); null when none is.
		/// </summary>
		internal static ThemeKeyValueSet FindKeyValueSetMatchingNames(IEnumerable<ThemeKeyValueSet> keys, string name)
		{
			return keys == null ? null : keys.FirstOrDefault(k => string.Equals(k.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The theme's configuration values (its set named "configuration"); empty when it has none.
		/// </summary>
		internal static ThemeKeyValueSet Configuration
		{
			get { return FindKeyValueSetMatchingNames(current.keys, "configuration") ?? new ThemeKeyValueSet("configuration"); }
		}

		/// <summary>
		/// The app's image of the name; null when it has none.
		/// </summary>
		internal static UIKit.UIImage BuildImage(string name)
		{
			return UIKit.UIImage.FromBundle(name);
		}

		/// <summary>
		/// The values the page's layout gives the view of that name (the set "page/name"); null when none.
		/// </summary>
		internal static ThemeKeyValueSet GetDimentions(ApplicationItem page, string name)
		{
			return page == null ? null : FindKeyValueSetMatchingNames(current.keys, page.Name + "/" + name);
		}

		/// <summary>
		/// The values the theme gives the view of that name (the set "page/name", or "name").
		/// </summary>
		internal ThemeKeyValueSet GetDimentions(string page, string name)
		{
			return FindKeyValueSetMatchingNames(keys, string.IsNullOrEmpty(page) ? name : page + "/" + name);
		}

		/// <summary>
		/// Gives the view the frame ("x,y,w,h") of the values; nothing for no values.
		/// </summary>
		internal static void Apply(UIKit.UIView view, ThemeKeyValueSet dims)
		{
			if (view == null || dims == null)
				return;
			var frame = ThemeLayoutObject.Parse(dims.GetValue("frame")).FirstOrDefault();
			if (frame != null)
				view.Frame = frame.Frame;
		}
	}
}
