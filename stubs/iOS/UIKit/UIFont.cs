// Stand-in of the iOS SDK: a font, kept as its name and size.
using System;
using Foundation;

namespace UIKit
{
	public class UIFont : NSObject
	{
		protected UIFont (string name, nfloat size) { Name = name; PointSize = size; }

		public string Name { get; }
		public string FamilyName => Name;
		public string FontName => Name;
		public nfloat PointSize { get; }
		public nfloat LineHeight => NMath.Ceiling (PointSize * 1.2f);
		public nfloat Ascender => PointSize * 0.95f;
		public nfloat Descender => -PointSize * 0.25f;
		public nfloat CapHeight => PointSize * 0.7f;
		public nfloat xHeight => PointSize * 0.5f;
		public nfloat Leading => 0;

		public static nfloat SystemFontSize => 14;
		public static nfloat LabelFontSize => 17;
		public static nfloat ButtonFontSize => 18;
		public static nfloat SmallSystemFontSize => 12;
		/// <summary>The installed font families: only the system's own, no fonts added by an app.</summary>
		public static string [] FamilyNames => new [] { "Helvetica Neue" };
		public static string [] FontNamesForFamilyName (string familyName) =>
			familyName == "Helvetica Neue" ? new [] { "HelveticaNeue", "HelveticaNeue-Bold", "HelveticaNeue-Italic" } : new string [0];

		public static UIFont FromName (string name, nfloat size) => string.IsNullOrEmpty (name) ? null : new UIFont (name, size);
		public static UIFont SystemFontOfSize (nfloat size) => new UIFont (".SFUI-Regular", size);
		public static UIFont SystemFontOfSize (nfloat size, UIFontWeight weight) => new UIFont (weight >= UIFontWeight.Semibold ? ".SFUI-Bold" : weight == UIFontWeight.Medium ? ".SFUI-Medium" : ".SFUI-Regular", size);
		public static UIFont BoldSystemFontOfSize (nfloat size) => new UIFont (".SFUI-Bold", size);
		public static UIFont PreferredHeadline => new UIFont (".SFUI-Semibold", 17);
		public static UIFont ItalicSystemFontOfSize (nfloat size) => new UIFont (".SFUI-Italic", size);
		public UIFont WithSize (nfloat size) => new UIFont (Name, size);

		public override bool Equals (object obj) => obj is UIFont f && f.Name == Name && f.PointSize == PointSize;
		public override int GetHashCode () => (Name ?? "").GetHashCode () ^ PointSize.GetHashCode ();
		public override string ToString () => Name + " " + PointSize;
	}
}

namespace UIKit
{
	// Stand-in of the iOS SDK: the weights of the system font.
	public enum UIFontWeight
	{
		UltraLight, Thin, Light, Regular, Medium, Semibold, Bold, Heavy, Black
	}
}
