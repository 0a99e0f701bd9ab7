using System;
using System.Collections.Generic;

using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Text appearance per kind of view: font, text colour and how a touched cell is highlighted.
	/// AppearanceFor gives the one of a type, made with the defaults on first use, so a theme can
	/// change it for every view of that type.
	/// </summary>
	internal class UIFontAppearance
	{
		static readonly Dictionary<Type, UIFontAppearance> appearances = new Dictionary<Type, UIFontAppearance> ();

		public UIFont Font { get; set; } = UIFont.SystemFontOfSize (17);

		public UIColor TextColor { get; set; } = UIColor.Black;

		public UITableViewCellSelectionStyle TouchHighlight { get; set; } = UITableViewCellSelectionStyle.Default;

		internal static UIFontAppearance AppearanceFor<T> ()
		{
			lock (appearances) {
				UIFontAppearance appearance;
				if (!appearances.TryGetValue (typeof(T), out appearance))
					appearances [typeof(T)] = appearance = new UIFontAppearance ();
				return appearance;
			}
		}
	}
}
